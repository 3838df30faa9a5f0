/*
 * Builds the twelve monthly amount columns of a budget grid. GetByYearId turns a year ID into its
 * start date and passes it to GetByBudgetYear, which asks GetColumn for each of twelve consecutive
 * months. Fields are named by calendar month only, so a year starting in July yields julAmount
 * through junAmount, and the year shows only in the caption.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lordenix;
using ElriDex.Models.Exceptions;
using BudgetModule.BLL.Models;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class BudgetColumnService
    {
        private readonly LordenixCore Core;

        public BudgetColumnService(LordenixCore core)
        {
            this.Core = core;
        }

        public List<DxDatagridColumn> GetByYearId(long yearId)
        {
            var yearData = Core.Database.FillTable($@"SELECT dYearStartDate FROM _etblPeriodYear WHERE idYear = @idYear", new Dictionary<string, object>() { { "@idYear", yearId } });

            // A year ID with no matching row throws. If several rows match, only the first row's
            // first column is used.
            if (yearData.Rows.Count < 1)
                throw new ValidationException("No year found for the provided yearId");

            var startPeriod = Convert.ToDateTime(yearData.Rows[0][0]);
            return GetByBudgetYear(startPeriod);
        }

        public List<DxDatagridColumn> GetByBudgetYear(DateTime startPeriod)
        {
            var columns = new List<DxDatagridColumn>();

            // Each month is added to the original start date rather than chained from the previous
            // one. A start on the 31st therefore keeps day 31 in every month that has it, while
            // AddMonths clamps shorter months to their last day.
            for (var i = 0; i < 12; i++)
            {
                var col = GetColumn(startPeriod.AddMonths(i));
                col.VisibleIndex = 100 + i;
                columns.Add(col);
            }

            return columns;
        }

        public DxDatagridColumn GetColumn(DateTime period)
        {
            switch (period.Month)
            {
                case 1:
                    return GetSpecificColumn("janAmount", period);
                case 2:
                    return GetSpecificColumn("febAmount", period);
                case 3:
                    return GetSpecificColumn("marAmount", period);
                case 4:
                    return GetSpecificColumn("aprAmount", period);
                case 5:
                    return GetSpecificColumn("mayAmount", period);
                case 6:
                    return GetSpecificColumn("junAmount", period);
                case 7:
                    return GetSpecificColumn("julAmount", period);
                case 8:
                    return GetSpecificColumn("augAmount", period);
                case 9:
                    return GetSpecificColumn("sepAmount", period);
                case 10:
                    return GetSpecificColumn("octAmount", period);
                case 11:
                    return GetSpecificColumn("novAmount", period);
                case 12:
                    return GetSpecificColumn("decAmount", period);
                default:
                    return new DxDatagridColumn();
            }
        }

        private DxDatagridColumn GetSpecificColumn(string field, DateTime period)
        {
            // The en-US culture keeps captions such as 'Jul-' plus a two-digit year in English on
            // any server. Data moves the period forward ten hours and relabels it as UTC without
            // converting, so a midnight period becomes 10:00 with a zero offset.
            return new DxDatagridColumn
            {
                DataField = field,
                Caption = period.ToString("MMM-yy", CultureInfo.CreateSpecificCulture("en-US")),
                AllowReordering = true,
                DataType = "number",
                Width = 80,
                Format = new DxFormat { Type = "fixedPoint", Precision = 2 },
                Data = (DateTimeOffset)DateTime.SpecifyKind(period.AddHours(10), DateTimeKind.Utc)
            };
        }
    }
}
