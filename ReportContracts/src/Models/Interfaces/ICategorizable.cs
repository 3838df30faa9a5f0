namespace ReportContracts.Models.Interfaces
{
    /// <summary>
    /// With this interface, this model can be categorized
    /// </summary>
    public interface ICategorizable
    {
        /// <summary>
        /// The reportingcategory
        /// </summary>
        long ReportingCategory { get; set; }
    }
}
