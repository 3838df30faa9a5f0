/*
 * Runs two stored procedures after checking their arguments. One switches to another SCOA version
 * for a given system. The other moves the budget to a later year. Each returns the procedure's
 * result table.
 */
using ElriDex.Models.Exceptions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class ScoaVersionAndRollingYearService
    {

        private readonly Lordenix.LordenixCore Core;

        public ScoaVersionAndRollingYearService(Lordenix.LordenixCore core)
        {
            Core = core;
        }

        /// <summary>
        /// fromScoa is only compared with toScoa. The procedure receives the table name of the
        /// toScoa version, found by its internal version number.
        /// </summary>
        public DataTable SwitchScoa(int fromScoa, int toScoa, string system)
        {

            if(fromScoa == toScoa)
            {
                throw new ValidationException("There is no difference between the specified from and to SCOA");
            }

            // Only "DORDERA" and "Sage" are accepted; the value is passed to the procedure unchanged.
            if(system != "DORDERA" &&  system != "Sage")
            {
                throw new ValidationException("No correct system value has been entered. Please contact an administrator.");
            }



            ScoaVersions version = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(toScoa);

            var query = "EXEC _as_sp_SwitchSCOAType @SwitchToVersion, @SwitchSystem";

            var parameters = new Dictionary<string, object>()
            {
                { "@SwitchToVersion", version.ScoaTableName},
                { "@SwitchSystem",  system}
            };

            return Core.Database.FillTable(query, parameters);
        }


        /// <summary>
        /// newRollingYearId must be above MunicipalSettings.CurrentBudgetYear. For example, current
        /// 7 and new 8 passes, while 7 or 6 throws a ValidationException.
        /// </summary>
        public DataTable RunYearEndProcedure(int newRollingYearId)
        {
            //Lets validate the arguments
            var settings = new MunicipalSettings(Core);
            settings.Load();


            if(settings.CurrentBudgetYear == newRollingYearId)
            {
                throw new ValidationException("The selected budget year does not differ from the currently selected budget year");
            }

            if(settings.CurrentBudgetYear > newRollingYearId)
            {
                throw new ValidationException("Switching to a previous year is not allowed");
            }


            // The procedure receives the start year of the year before the new one. In the
            // example, that is the start year of year 7.
            var year = new PeriodHelper(Core).GetStartYear(newRollingYearId - 1);


            var query = "EXEC _as_sp_YearEndBudgetType @year";

            var parameters = new Dictionary<string, object>()
            {
                { "@year", year},
            };

            return Core.Database.FillTable(query, parameters);


        }

    }
}
