/*
 * Maintains links between KPIs and account extension ids, keeping the rule that an account is
 * linked to at most one KPI in a year. Reads come straight from SQL queries. Save checks and
 * upserts a single link, while SaveAccountLinks makes a KPI's stored links match a given set: it
 * first checks every new account, then upserts the new links, then deletes those no longer listed.
 */
using BudgetModule.BLL.Models.PMS;
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Helpers;
using TorviVan.Controllers;
using Lordenix.Helpers.Extentions;
using Lordenix;
using BudgetModule.BLL.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using ElriDex.Models.Exceptions;
using static Lordenix.Helpers.ModelCoreProviderHelper;

namespace BudgetModule.BLL.Services.PMS
{
    public class KpiAccountLinkService : BaseController<KpiAccountLink>
    {
        #region Constructor

        public KpiAccountLinkService(LordenixCore core)
            : base(core)
        {
        }
        #endregion

        #region Functions

        /// <summary>
        /// Get all account links of the KPIs that belong to the given SDBIP
        /// </summary>
        public ActionResult<IEnumerable<KpiAccountLink>> GetBySdbip(long sdbipId)
        {
            // The subquery collects ids of KPIs whose header has the given SdbipId; the links of
            // those KPIs are returned.
            var query = $"SELECT * FROM {new KpiAccountLink().TableName} WHERE KpiId IN ( SELECT K.ID FROM {new Kpi().TableName} K" +
                $@"
				LEFT JOIN {new KpiHeader().TableName} KH ON KH.ID = K.KpiHeaderId
				WHERE SdbipId = @SdbipId )";

            var kpis = CoreFetcher().Database.FillTable(query, new Dictionary<string, object>
            {
                {"@SdbipId", sdbipId }
            });

            var kpiAccountLinks = new List<KpiAccountLink>();

            foreach (System.Data.DataRow row in kpis.Rows)
            {
                // Only AccountExtensionId and KpiId are filled from the row; other link fields
                // keep their defaults.
                var kpiLink = new KpiAccountLink
                {
                    AccountExtensionId = row.FieldOrDefault<long>("AccountExtensionId"),
                    KpiId = row.FieldOrDefault<long>("KpiId")
                };

                kpiAccountLinks.Add(kpiLink);
            }

            return kpiAccountLinks.AsEnumerable<KpiAccountLink>().ReturnValid();
        }

        /// <summary>
        /// Returns only the account ids linked to one KPI; SaveAccountLinks compares the incoming
        /// set against this list.
        /// </summary>
        public ActionResult<IEnumerable<long>> GetLinkedAccountIds(long kpiId)
        {
            var dt = CoreFetcher().Database.FillTable($"SELECT AccountExtensionId FROM {new KpiAccountLink().TableName} WHERE KpiId = @kpiId",
                new Dictionary<string, object>
                {
                    { "@kpiId", kpiId }
                });

            var accountIds = new List<long>();

            foreach (System.Data.DataRow row in dt.Rows)
            {
                accountIds.Add(row.FieldOrDefault<long>("AccountExtensionId"));
            }

            return accountIds.AsEnumerable().ReturnValid();
        }

        public override ActionResult<KpiAccountLink> Save(KpiAccountLink data)
        {
            if(data == null)
            {
                return data.ReturnFailedException<KpiAccountLink>(new ArgumentNullException(nameof(data)));
            }

            // As in SaveAccountLinks, an account may be linked to only one KPI per year; another link
            // of this KPI to the account is the same link and is updated below.
            if (CoreFetcher().Database.RunScalar<int>(
$@"SELECT COUNT(KAL.ID) FROM {new KpiAccountLink().TableName} KAL
					LEFT JOIN {new Kpi().TableName} K ON K.ID = KAL.KpiId
					WHERE KAL.AccountExtensionId = @accountExtensionId
						AND K.YearId = (SELECT YearId FROM {new Kpi().TableName} WHERE ID = @kpiId)
						AND KAL.KpiId <> @kpiId",
                    new Dictionary<string, object>
                    {
                        { "@accountExtensionId", data.AccountExtensionId},
                        { "@kpiId", data.KpiId}
                    }) > 0)
            {
                return data.ReturnFailedException<KpiAccountLink>(new ValidationException("A link to this account for this year already exists"));
            }

            // KpiId and AccountExtensionId are the columns the upsert matches on, so saving the
            // same pair again updates that row.
            data.Upsert(new[] { "KpiId", "AccountExtensionId" });

            return data.ReturnValid<KpiAccountLink>();
        }

        /// <summary>
        /// Replaces the KPI's account links with accountLinks and returns that input. Example:
        /// stored accounts {10, 11}, input {11, 12}: 12 is year-checked and upserted, 10 is
        /// deleted, 11 is left as is. accountLinks is enumerated several times, so it must yield
        /// the same items each time.
        /// </summary>
        public ActionResult<IEnumerable<KpiAccountLink>> SaveAccountLinks(long kpiId, IEnumerable<KpiAccountLink> accountLinks)
        {
            // The KPI's YearId scopes the per-year check below.
            var kpi = new Kpi().LoadById(kpiId);

            var linkedAccountIds = GetLinkedAccountIds(kpiId).Data;
            var newLinks = new List<KpiAccountLink>();

            foreach (var link in accountLinks)
            {
                // Accounts already linked to this KPI skip the check, since their own existing
                // link would be counted against them.
                if (!linkedAccountIds.Contains(link.AccountExtensionId))
                {
                    // Counts links of the account to any KPI in the same year; the account is not
                    // linked to this KPI, so any hit belongs to another KPI.
                    var countForYear = CoreFetcher().Database.RunScalar<int>(
$@"SELECT COUNT(KAL.ID) FROM {new KpiAccountLink().TableName} KAL
						LEFT JOIN {new Kpi().TableName} K ON K.ID = KAL.KpiId
						WHERE KAL.AccountExtensionId = @accountExtensionId
							AND K.YearId = @yearId",
                                                    new Dictionary<string, object>
                                                    {
                                                        { "@accountExtensionId", link.AccountExtensionId},
                                                        { "@yearId", kpi.YearId}
                                                    });

                    if (countForYear > 0)
                    {
                        // Nothing has been written yet, since new links are only stored once
                        // every new account has passed this check.
                        throw new ValidationException("A link to this account for this year already exists");
                    }

                    newLinks.Add(link);
                }
            }

            foreach (var link in newLinks)
            {
                link.Upsert(new[] { "KpiId", "AccountExtensionId" });
            }

            foreach (var linkedAccountId in linkedAccountIds)
            {
                // Stored accounts absent from the input are deleted.
                if (!accountLinks.Select(link => link.AccountExtensionId).Contains(linkedAccountId))
                {
                    var linkInDb = new KpiAccountLink().GetList<KpiAccountLink>(new Dictionary<string, object>
                    {
                        { "KpiId", kpiId},
                        { "AccountExtensionId", linkedAccountId}
                    }).FirstOrDefault();

                    // The id came from the stored links, so a link that cannot be loaded again
                    // raises not-found instead of being skipped.
                    if (linkInDb == null)
                    {
                        throw new BudgetModuleNotFoundException("accountLink");
                    }

                    linkInDb.Delete();
                }
            }

            // Returns the input set as given, not rows reloaded from the database.
            return accountLinks.ReturnValid();
        }

        #endregion Functions
    }
}
