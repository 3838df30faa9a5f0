/*
 * Models one PMS period for a financial year, optionally linked to a PmsPeriodTemplate, with its
 * end and due dates, rating requirements, block flag, type and status. The dates travel as
 * 'yyyy-MM-dd' strings, and Save parses them into the JsonIgnore DateTime copies before storing.
 * The Get, Post and Put methods implement IApiControllable. GetValidationErrors checks the date
 * strings and allows one period per template per year, and CanDelete refuses deletion while KPI
 * actuals reference the period.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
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
using Newtonsoft.Json;

#endregion

namespace BudgetModule.BLL.Models.PMS
{
    using Enums = BudgetModule.BLL.Enums.Enums;

    [Audit(DataAwareAudit.AuditType.AllAuditTypes)]
    public class PmsPeriod : DataAwareObject, ElriDex.Models.IApiControllable<PmsPeriod>, IValidatable
    {
        public PmsPeriod() : base(ModelCoreProviderHelper.CoreFetcher.Invoke()) { }
        public PmsPeriod(LordenixCore core) : base(core) { }

        public long YearId { get; set; }

        [IgnoreProperty]
        public string YearDescription { get; set; }

        public long PmsPeriodTemplateId { get; set; }


        public short Sequence { get; set; }

        [SizeConstraint(255)]
        public string Name { get; set; }

        [SizeConstraint(10)]
        public string PeriodEndDate { get; set; }

        [JsonIgnore]
        public DateTime PeriodEndDateDate { get; set; }

        [SizeConstraint(10)]
        public string DueDate { get; set; }

        [JsonIgnore]
        public DateTime DueDateDate { get; set; }

        public bool OwnRatingRequired { get; set; }
        public bool PanelRatingRequired { get; set; }
        public bool Blocked { get; set; }

        public Enums.PeriodType PeriodType { get; set; }

        public Enums.PmsPeriodStatus Status { get; set; }

        /// <summary>
        /// Both Get overloads load through a new instance, so the state of the instance they are
        /// called on plays no part.
        /// </summary>
        public IEnumerable<PmsPeriod> Get()
        {
            return new PmsPeriod().GetList<PmsPeriod>();
        }

        public PmsPeriod Get(long id)
        {
            return new PmsPeriod().LoadById<PmsPeriod>(id);
        }

        public void Post()
        {
            Save();
        }

        /// <summary>
        /// Assigns the route id to newItem and saves that item; this instance is left unchanged.
        /// </summary>
        public void Put(long id, PmsPeriod newItem)
        {
            newItem.internalID = id;
            newItem.Save();
        }

        public override void Save(bool saveLinkedData = true)
        {
            // DateTime.Parse throws on null or unparsable strings, so the string fields should
            // pass GetValidationErrors before Save is called.
            PeriodEndDateDate = DateTime.Parse(PeriodEndDate);
            DueDateDate = DateTime.Parse(DueDate);
            base.Save(saveLinkedData);
        }

        public void LoadYearDescription()
        {
            // Reads the year's description from _etblPeriodYear by YearId; the description is not
            // stored with the period.
            YearDescription = core.Database.RunScalar<string>(
                "SELECT cYearDescription FROM _etblPeriodYear WHERE idYear = @yearId",
                new Dictionary<string, object> { ["@yearId"] = YearId }
            );
        }

        public ErrorCollection CanDelete()
        {
            var errors = new ErrorCollection();

            // Any KpiActual row whose PmsPeriodId equals this ID blocks deletion.
            var sql = $"SELECT COUNT(ID) FROM {new KpiActual().TableName} WHERE PmsPeriodId = @id";

            if (LinkedLordenixCore.Database.RunScalar<int>(sql, new Dictionary<string, object> { ["id"] = ID }) > 0)
            {
                errors.Add(Severity.Error, "This PMS period has KPI actuals linked to it.");
            }

            return errors;
        }

        public ErrorCollection GetValidationErrors()
        {
            var ctx = new ValidationContext(this);
            var validationResults = new List<ValidationResult>();
            Validator.TryValidateObject(this, ctx, validationResults, true);

            var errors = new ErrorCollection(validationResults);


            // A template id of 0 means there is no template link, so those periods skip the
            // uniqueness check. ID <> @id keeps the period from matching itself when it is
            // re-validated.
            if (PmsPeriodTemplateId != 0)
            {
                var sql = $"SELECT COUNT(ID) FROM {tableName} WHERE PmsPeriodTemplateId = @PmsPeriodTemplateId AND YearId = @YearId AND ID <> @id";

                if (LinkedLordenixCore.Database.RunScalar<int>(
                        sql,
                        new Dictionary<string, object>
                        {
                            ["id"] = ID, ["PmsPeriodTemplateId"] = PmsPeriodTemplateId, ["YearId"] = YearId
                        }
                    ) > 0)
                {
                    errors.Add(Severity.Error, "A PMS period for this year from this PMS period template has already been made.");
                }
            }

            // Checks the shape: four digits, a dash, a month from 00 to 12, a dash and a day from
            // 00 to 31. Regex.IsMatch throws on null input, so both date strings must be set.
            var dateRegex = @"^[0-9]{4}-([0][0-9]|[1][0-2])-([0-2][0-9]|[3][0-1])$";

            if (!Regex.IsMatch(PeriodEndDate, dateRegex) || !Regex.IsMatch(DueDate, dateRegex))
            {
                errors.Add(Severity.Error, "Date format is invalid, should be 'yyyy-MM-dd'");
            }

            return errors;
        }
    }
}
