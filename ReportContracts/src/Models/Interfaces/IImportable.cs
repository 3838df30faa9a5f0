using System;

namespace ReportContracts.Models.Interfaces
{
    /// <summary>
    /// With this interface, a model is importable and exportable from/to json.
    /// </summary>
    public interface IImportable
    {
        /// <summary>
        /// The model name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The exportGuid for connecting models between system during import.
        /// </summary>
        Guid ExportGuid { get; set; }

        /// <summary>
        /// The reportingcategory
        /// </summary>
        long ReportingCategory { get; set; }
    }
}
