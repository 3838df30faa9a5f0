// Stand-in for DevExpress XtraReports (not served by NuGet; the report designer and renderer are
// not rebuilt): a report that keeps its layout (name, data member) as XML and exports the rows of
// its data source as a plain text-table PDF.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : IDisposable
    {
        private const int LinesPerPage = 60;

        public string Name { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }

        /// <summary>
        /// Only the Name and DataMember attributes of the root element are read; DevExpress
        /// restores the whole layout, with its bands, controls and styles, from this XML.
        /// </summary>
        public void LoadLayoutFromXml(Stream stream)
        {
            var root = XDocument.Load(stream).Root;
            Name = (string)root.Attribute("Name");
            DataMember = (string)root.Attribute("DataMember");
        }

        public void SaveLayoutToXml(Stream stream)
        {
            new XDocument(new XElement("XtraReport", new XAttribute("Name", Name ?? ""), new XAttribute("DataMember", DataMember ?? ""))).Save(stream);
        }

        /// <summary>
        /// Writes the report name and then the bound table's column names and rows as
        /// pipe-separated text, sixty lines to an A4 page, where DevExpress renders the report's
        /// designed bands and controls.
        /// </summary>
        public void ExportToPdf(Stream stream)
        {
            var lines = new List<string> { Name ?? "" };
            var table = GetTable();
            if (table != null)
            {
                lines.Add(string.Join(" | ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                lines.AddRange(table.Rows.Cast<DataRow>().Select(r => string.Join(" | ", r.ItemArray.Select(v => Convert.ToString(v)))));
            }
            WritePdf(stream, lines);
        }

        private DataTable GetTable()
        {
            if (DataSource is DataTable table)
                return table;
            if (DataSource is DataSet dataSet && dataSet.Tables.Count > 0)
                return !string.IsNullOrEmpty(DataMember) && dataSet.Tables.Contains(DataMember) ? dataSet.Tables[DataMember] : dataSet.Tables[0];
            return null;
        }

        /// <summary>
        /// Objects: 1 catalog, 2 pages, 3 font, then a page and its content stream per page.
        /// </summary>
        private static void WritePdf(Stream stream, List<string> lines)
        {
            var pages = Enumerable.Range(0, Math.Max(1, (lines.Count + LinesPerPage - 1) / LinesPerPage))
                .Select(p => lines.Skip(p * LinesPerPage).Take(LinesPerPage).ToList()).ToList();
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + i * 2) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            for (var i = 0; i < pages.Count; i++)
            {
                var content = new StringBuilder("BT /F1 9 Tf 11 TL 40 800 Td\n");
                foreach (var line in pages[i])
                    content.Append("(").Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + i * 2) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            var bytes = Encoding.ASCII.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string Escape(string text)
        {
            var ascii = new string(text.Select(c => c < 32 || c > 126 ? '?' : c).ToArray());
            return ascii.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }

        public void Dispose()
        {
        }
    }
}
