/*
 * Creates or deletes an IRelation, reporting success as a bool.
 */
namespace ElriDex.UserModule.Models
{
    public interface IDatabaseRelationManager
    {
        bool CreateRelation(IRelation relation);
        bool DeleteRelation(IRelation relation);
    }
}
