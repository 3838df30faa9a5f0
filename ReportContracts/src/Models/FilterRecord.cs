/*
 * Plain pair of a field name and a default value string, with lower-case property names.
 */
namespace ReportContracts.Models
{
    public class FilterRecord
    {
        public string fieldName { get; set; }
        public string defaultValueStream { get; set; }
    }
}
