namespace Lordenix.Udfs
{
    /// <summary>
    /// Type of a user-defined field; stored in the DataType column of _as_UserDefinedFields.
    /// </summary>
    public enum UdfDataType
    {
        String,
        Integer,
        Double,
        Date,
        Boolean,
        Lookup,
        DateTimeOffset,
        PureDate,
        PureTime
    }
}
