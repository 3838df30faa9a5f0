/*
 * Wraps an importable object and copies its ExportGuid and Name at construction. Name can later be
 * changed, while OriginalName keeps the value read from the object.
 */
using ReportContracts.Models.Interfaces;
using System;
using System.Collections.Generic;

namespace ReportContracts.Models
{
    public class ImportRecord<T> where T : IImportable
    {
        public T ImportObject { get; set; }
        public string OriginalName { get; set; }
        public string Name { get; set; }
        public string ReplacedName { get; set; }
        public Guid ExportGuid { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public List<string> ExcelTemplates { get; set; }

        public ImportRecord(T importObject)
        {
            ImportObject = importObject;
            ExportGuid = importObject.ExportGuid;
            OriginalName = importObject.Name;
            Name = importObject.Name;
        }
    }
}
