/*
 * Join kinds; the aliases share values, so Left, LeftJoin and LEFT compare equal.
 */
namespace Lordenix.Data.Databases.LordenixDataProtocol
{
    public enum JoinType
    {
        Left,
        Right,
        Inner,
        Outer,
        LeftJoin = Left,
        InnerJoin = Inner,
        LEFT = Left,
        INNER = Inner
    }
}
