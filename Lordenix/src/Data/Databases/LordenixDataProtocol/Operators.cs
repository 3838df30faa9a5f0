namespace Lordenix.Data.Databases.LordenixDataProtocol
{
    public enum Operators
    {
        Equal,
        NotEqual,
        Greater,
        Lesser,
        GreaterOrEqual,
        LesserOrEqual,
        Contains,
        DoesNotContain,
        StartsWith,
        EndsWith,
        In,
        NotIn,
        /// <summary>
        /// NOT IN against a sub query given verbatim as the right side.
        /// </summary>
        NotInQuery,
        EqualTo = Equal
    }
}
