/*
 * Provides the standard data operations for B2B records through the generic base controller and
 * adds one delete check: CanDelete returns an error while any SDBIP row still points at the record
 * through B2BId.
 */
using Lordenix;
using ElriDex.Models;
using ElriDex.Services;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;
using System.Data;
using System.Linq;
using TorviVan.Controllers;

namespace BudgetModule.BLL.Services.IDP
{
    public class B2BService : BaseController<Models.IDP.B2B>
    {
        public B2BService(LordenixCore core) : base(core) { }
        public override ErrorCollection CanDelete(B2B data)
        {
            var errors = new ErrorCollection();

            DataTable dtMTIDP = Core.Database.FillTable($@"SELECT * FROM {new Sdbip(Core).TableName}
				 where B2BId = {data.ID}");
            // Any matching row produces one error that lists the code of every referencing SDBIP,
            // joined with commas, for example "S1, S2".
            if (dtMTIDP.Rows.Count > 0)
                errors.Add(ElriDex.Enums.Severity.Error, $@"The B2B cannot be deleted because it is still in use by the SDBIP(s) with code(s): 
					{string.Join(", ", dtMTIDP.Rows.Cast<DataRow>().Select(row => row["code"]))}");

            return errors;
        }
    }
}
