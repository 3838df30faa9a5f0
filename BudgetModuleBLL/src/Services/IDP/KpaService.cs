/*
 * Provides the standard data operations for KPAs through the generic base controller and adds one
 * delete check. CanDelete returns an error listing the codes of every strategic objective whose
 * KpaId points at the KPA, and an empty collection when none does.
 */
using System.Data;
using System.Linq;
using Lordenix;
using ElriDex.Models;
using ElriDex.Services;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;
using BudgetModule.BLL.Models.PMS;
using TorviVan.Controllers;


namespace BudgetModule.BLL.Services.IDP
{
    public class KpaService : BaseController<Kpa>
    {
        public KpaService(LordenixCore core) : base(core) { }
        public override ErrorCollection CanDelete(Kpa data)
        {
            var errors = new ErrorCollection();

            DataTable dtMTIDP = Core.Database.FillTable($@"select * from {new StrategicObjective(Core).TableName} where KpaId = {data.ID}");
            // A single error covers all referencing objectives, with their codes joined by commas.
            if (dtMTIDP.Rows.Count > 0)
                errors.Add(ElriDex.Enums.Severity.Error, $@"The KPA cannot be deleted because it is still in use by the Strategic Objective(s) with code(s): 
				{string.Join(", ", dtMTIDP.Rows.Cast<DataRow>().Select(row => row["code"]))}");

            return errors;
        }
    }
}
