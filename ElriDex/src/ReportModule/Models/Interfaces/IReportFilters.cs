using ElriDex.ReportModule.Enums;
using Lordenix.DataAwareObject;

namespace ElriDex.ReportModule.Models.Interfaces
{
    /// <summary>
    /// One input parameter of a report. It uses Lookup when Type is Lookup.
    /// </summary>
    public interface IReportFilters : IDataAwareObject
    {
        /// <summary>
        /// Gets or sets the report.
        /// </summary>
        /// <value>
        /// The report.
        /// </value>
        LazyDataAware<IReportModel> Report { get; set; }

        /// <summary>
        /// Gets or sets the lookup.
        /// </summary>
        /// <value>
        /// The lookup.
        /// </value>
        LazyDataAware<IReportLookup> Lookup { get; set; }

        /// <summary>
        /// Gets or sets the lookup identifier.
        /// </summary>
        /// <value>
        /// The lookup identifier.
        /// </value> 
        long LookupId { get; set; }

        /// <summary>
        /// Tab, GroupName and OrderNumber place the filter in the parameter form.
        /// </summary>
        string Tab { get; set; }

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        /// <value>
        /// The name of the group.
        /// </value>
        string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        /// <value>
        /// The caption.
        /// </value>
        string Caption { get; set; }

        /// <summary>
        /// Gets or sets the order number.
        /// </summary>
        /// <value>
        /// The order number.
        /// </value>
        int OrderNumber { get; set; }

        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        /// <value>
        /// The name of the field.
        /// </value>
        string FieldName { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        ReportParameterTypes Type { get; set; }

        /// <summary>
        /// The default value is held as raw bytes. Its encoding depends on Type.
        /// </summary>
        byte[] DefaultValueStream { get; set; }
    }
}
