/*
 * Defines a reusable PMS period pattern whose end and due dates are day-month strings without a
 * year, plus rating requirements, an inactive flag and a period type. PmsPeriod rows refer back to
 * it through PmsPeriodTemplateId, which CanDelete checks before allowing removal. The Get, Post
 * and Put methods follow the same IApiControllable pattern as PmsPeriod, loading through new
 * instances and saving newItem under the given id.
 */
#region

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;

#endregion

namespace BudgetModule.BLL.Models.PMS
{
    using Enums = BudgetModule.BLL.Enums.Enums;

    [Audit(DataAwareAudit.AuditType.AllAuditTypes)]
    public class PmsPeriodTemplate : DataAwareObject, ElriDex.Models.IApiControllable<PmsPeriodTemplate>, IValidatable
    {
        public PmsPeriodTemplate() : base(ModelCoreProviderHelper.CoreFetcher.Invoke()) { }
        public PmsPeriodTemplate(LordenixCore core) : base(core) { }

        public short Sequence { get; set; }

        [SizeConstraint(255)]
        public string Name { get; set; }

        /// <summary>
        /// Five characters is exactly the 'dd-MM' form checked in GetValidationErrors.
        /// </summary>
        [SizeConstraint(5)]
        public string PeriodEndDate { get; set; }

        [SizeConstraint(5)]
        public string DueDate { get; set; }

        public bool OwnRatingRequired { get; set; }
        public bool PanelRatingRequired { get; set; }

        public bool IsInactive { get; set; }


        public Enums.PeriodType PeriodType { get; set; }

        public IEnumerable<PmsPeriodTemplate> Get()
        {
            return new PmsPeriodTemplate().GetList<PmsPeriodTemplate>();
        }

        public PmsPeriodTemplate Get(long id)
        {
            return new PmsPeriodTemplate().LoadById<PmsPeriodTemplate>(id);
        }

        public void Post()
        {
            Save();
        }

        public void Put(long id, PmsPeriodTemplate newItem)
        {
            newItem.internalID = id;
            newItem.Save();
        }

        public ErrorCollection CanDelete()
        {
            var errors = new ErrorCollection();

            // Loads every PmsPeriod row that uses this template, reading through a fresh core from
            // ModelCoreProviderHelper.
            var dt = ModelCoreProviderHelper.CoreFetcher.Invoke().Database.FillTable(
                $@"SELECT * FROM {new PmsPeriod().TableName}
				 where PmsPeriodTemplateId = {ID}"
            );

            if (dt.Rows.Count > 0)
            {
                // The message lists the name column of each period that uses the template.
                // Example: periods named Q1 and Q2 produce "Q1, Q2" after a line break and a tab.
                errors.Add(Severity.Error, "The PMS period template cannot be deleted because it is still in use by PMS period(s) with name(s): \r\n\t" + string.Join(", ", dt.Rows.Cast<DataRow>().Select(row => row.FieldOrDefault<string>("name"))));
            }

            return errors;
        }

        public ErrorCollection GetValidationErrors()
        {
            var ctx = new ValidationContext(this);
            var validationResults = new List<ValidationResult>();
            Validator.TryValidateObject(this, ctx, validationResults, true);

            var errors = new ErrorCollection(validationResults);

            // Accepts a day from 00 to 31, a dash and a month from 00 to 12. Regex.IsMatch throws
            // on null, so both strings must be set.
            var dateRegex = @"^([0-2][0-9]|[3][0-1])-([0][0-9]|[1][0-2])$";

            if (!Regex.IsMatch(PeriodEndDate, dateRegex) || !Regex.IsMatch(DueDate, dateRegex))
            {
                errors.Add(Severity.Error, "Date is invalid, should be 'dd-MM'");
            }

            return errors;
        }
    }
}
