/*
 * Named and described user group, persisted as a data-aware object and validatable.
 */
using Lordenix.DataAwareObject;

namespace ElriDex.UserModule.Models
{
    public interface IGroup : IDataAwareObject, IValidatable
    {
        string Name { get; set; }
        string Description { get; set; }
    }
}
