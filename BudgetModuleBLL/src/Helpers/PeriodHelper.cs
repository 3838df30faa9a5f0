/*
 * Looks up financial year and period records in _etblPeriodYear and _etblPeriod by id, by
 * description, or by calendar year and month. Each method runs a single parameterised query
 * through Core.Database.
 */
using Lordenix.Helpers.Extentions;

namespace BudgetModule.BLL.Helpers
{
    public class PeriodHelper
    {
        private readonly Lordenix.LordenixCore Core;

        public PeriodHelper(Lordenix.LordenixCore core)
        {
            this.Core = core;
        }

        /// <summary>
        /// Returns the calendar year in which the given financial year starts, taken from
        /// dYearStartDate.
        /// </summary>
        public int GetStartYear(int idYear)
        {
            return Core.Database.RunScalar<int>("SELECT YEAR(dYearStartDate) FROM _etblPeriodYear WHERE idYear = @idYear", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "@idYear", idYear }
            });
        }

        /// <summary>
        /// Returns an empty string, not null, when no year has this id or its description is NULL.
        /// </summary>
        public string GetYearDescription(long id)
        {
            var yearDescription = string.Empty;
            var table = Core.Database.FillTable("SELECT * FROM _etblPeriodYear WHERE idYear = @id", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "@id", id }
            });

            if (table.Rows.Count > 0)
            {
                yearDescription = table.Rows[0].FieldOrDefault<string>("cYearDescription") ?? "";
            }

            return yearDescription;
        }

        /// <summary>
        /// Returns 0 for a blank description or when no year carries it; a null scalar means no row
        /// matched.
        /// </summary>
        public int GetYearId(string yearDescription)
        {
            if (string.IsNullOrWhiteSpace(yearDescription)) return 0;

            var result = Core.Database.RunScalar("SELECT COALESCE(idYear, 0) FROM _etblPeriodYear WHERE cYearDescription = @description", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "description", yearDescription }
            });

            if (result == null) return 0;
            return (int)result;
        }

        /// <summary>
        /// Matches on the calendar year and month of dPeriodDate and returns 0 when no period falls
        /// there. If several periods do, TOP 1 without ORDER BY returns any one of them.
        /// </summary>
        public long GetPeriodId(int year, int month)
        {
            return Core.Database.RunScalar<long>($@"SELECT COALESCE( (SELECT TOP 1 idPeriod FROM _etblPeriod WHERE YEAR(dPeriodDate) = @year and MONTH(dPeriodDate) = @month), 0)", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "@year", year },
                { "@month", month }
            });
        }
    }
}
