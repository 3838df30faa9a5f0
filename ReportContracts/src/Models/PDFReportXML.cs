/*
 * Serializable pair of strings holding a data table and an XtraReport, marked as an anonymous type
 * for XmlSerializer.
 */
using System.Data;
using System.Xml.Serialization;

namespace ReportContracts.Models
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PDFReportXML
    {
        public string DataTable { get; set; }

        public string XtraReport { get; set; }
    }
}
