/*
 * Implements DevExpress's IEditableDashboardStorage over ReportDashboard records, reached through
 * the LordenixCore given to the constructor. Every lookup searches by Name, so Name serves as the
 * dashboard ID. GetAvailableDashboardsInfo hands out that same Name as both ID and display name.
 * Add and Save store the whole XDocument as a string, together with a title taken from the
 * document. Load parses that string back into an XDocument.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using Lordenix;
using DevExpress.DashboardWeb;
using ReportContracts.Models;
using ReportContracts.Exceptions;

namespace ReportContracts.Helpers
{
    public class CustomDashboardStorage : IEditableDashboardStorage
    {
        LordenixCore core;

        public CustomDashboardStorage(LordenixCore core)
        {
            this.core = core;
        }

        public string AddDashboard(XDocument document, string name)
        {
            ReportDashboard newDashboard = new ReportDashboard(core)
            {
                Name = name,
                DashboardXML = document.ToString(),
                Title = GetDashboardTitle(document, name)
            };
            newDashboard.Save(false);
            // The returned string becomes the dashboard's ID, and it is the same Name that the
            // lookup methods search on.
            return name;
        }

        public void SaveDashboard(string name, XDocument document)
        {
            // Only the first match is used. When nothing matches, this throws
            // KeyNotFoundException, while Load and Delete throw RecordNotFoundException for the
            // same case.
            var record = new ReportDashboard(core).GetList<ReportDashboard>(new Dictionary<string, object> { { "Name", name } }).FirstOrDefault();
            if (record == null)
            {
                throw new KeyNotFoundException("Dashboard does not exist.");
            }
            record.Name = name;
            record.Title = GetDashboardTitle(document, name);
            record.DashboardXML = document.ToString();
            record.Save(false); 
        }

        public XDocument LoadDashboard(string name)
        {
            var record = new ReportDashboard(core).GetList<ReportDashboard>(new Dictionary<string, object> { { "Name", name } }).FirstOrDefault();
            if (record == null)
            {
                throw new RecordNotFoundException("Dashboard does not exist.");
            }
            return XDocument.Parse(record.DashboardXML);
        }

        public void DeleteDashboard(string name)
        {
            var record = new ReportDashboard(core).GetList<ReportDashboard>(new Dictionary<string, object> { { "Name", name } }).FirstOrDefault();
            if (record == null)
            {
                throw new RecordNotFoundException("Dashboard does not exist.");
            }
            record.Delete();
        }

        public IEnumerable<DashboardInfo> GetAvailableDashboardsInfo()
        {
            return new ReportDashboard(core).GetList<ReportDashboard>().Select(d => new DashboardInfo { ID = d.Name, Name = d.Name });
        }

        string GetDashboardTitle(XDocument dashboardDocument, string name = null)
        {
            try
            {
                // Reads the first attribute of the root's first child element. If the root has no
                // child, or that child has no attribute, ElementAt throws and the catch returns
                // the name instead.
                return dashboardDocument.Elements().ElementAt(0).Elements().ElementAt(0).Attributes().ElementAt(0).Value;
            }
            catch
            {
                return name;
            }
        }
    }
}
