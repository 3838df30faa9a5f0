/*
 * Supplies lookup data for linking VAT statuses to tax rates. GetScoaVATStatuses reads the
 * distinct non-empty VATStatus values from every SCOA version table in the SCOA database.
 * GetEvolutionTaxRates reads the TaxRate table from the main database. GetTaxTypeLinks joins these
 * together: it ensures a TaxTypeLink record exists for each discovered status, saving any that are
 * missing, before returning the full set.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BudgetModule.BLL.Helpers
{
    public class TaxTypeHelper
    {
        readonly LordenixCore Core;

        public TaxTypeHelper(LordenixCore core)
        {
            this.Core = core;
        }

        public List<string> GetScoaVATStatuses()
        {
            var scoaVersions = new ScoaDatabaseHelper(Core).GetAllScoaVersions();
            var scoaCore = new ScoaDatabaseHelper(Core).GetScoaCore();
            List<string> allVatStatuses = new List<string>();
            foreach (var scoaVersion in scoaVersions)
            {
                // Each version has its own table, so the table name is taken from the version
                // record while the filter on null and empty values stays in SQL; the grouping
                // already removes duplicates within one table.
                var table = scoaCore.Database.FillTable("SELECT VATStatus FROM " + scoaVersion.ScoaTableName +" WHERE (VATStatus is not null and LEN(VATStatus) > 0) group by VATStatus order by VATStatus");
                List<string> vatStatuses = new List<string>();
                if (table.Rows.Count > 0)
                {
                    vatStatuses = table.AsEnumerable().Select(x => x[0].ToString()).ToList();
                }
                allVatStatuses.AddRange(vatStatuses);
            }
            // The same status can appear in several version tables with different casing. Distinct
            // keeps the first spelling met, so the result is in version order and then in
            // per-version sort order, not globally sorted.
            allVatStatuses = allVatStatuses.Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();
            return allVatStatuses;
        }

        public List<TaxRateModel> GetEvolutionTaxRates()
        {
            var table = Core.Database.FillTable("SELECT idTaxRate, Code, Description FROM TaxRate ORDER BY Code");
            return table.Rows.Cast<DataRow>().Select((row) => new TaxRateModel
            {
                ID = row.FieldOrDefault<string>("idTaxRate"),
                Code = row.FieldOrDefault<string>("Code"),
                Description = row.FieldOrDefault<string>("Description")
            }).ToList();
        }

        public IEnumerable<TaxTypeLink> GetTaxTypeLinks()
        {
            var links = new TaxTypeLink(Core).GetList<TaxTypeLink>();
            var vatStatuses = GetScoaVATStatuses();
            List<TaxTypeLink> newLinks = new List<TaxTypeLink>();
            foreach (var vatStatus in vatStatuses)
            {
                // Matching is case-insensitive, so a stored link for "Vatable" also covers a
                // discovered "VATABLE" and no second record is created.
                if (links.Count == 0 || links.Any(e => string.Equals(e.VatStatus, vatStatus, StringComparison.CurrentCultureIgnoreCase)) == false)
                {
                    TaxTypeLink link = new TaxTypeLink(Core) { VatStatus = vatStatus };
                    // Missing links are saved right away, so a plain read through this method
                    // writes new rows to the database.
                    link.Save(false);
                    newLinks.Add(link);
                }
            }
            // The result holds existing links plus newly created ones, sorted by VatStatus. Links
            // whose status no longer appears in any SCOA table are still returned.
            return links.Concat(newLinks).OrderBy(a => a.VatStatus);
        }
    }
}
