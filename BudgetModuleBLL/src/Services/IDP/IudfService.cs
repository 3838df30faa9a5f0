/*
 * Manages IUDF records through the generic base controller. SetupInitialData seeds four default
 * rows when the table is empty, and CanDelete returns an error listing the code of every SDBIP
 * that references the record through IudfId.
 */
using Lordenix;
using ElriDex.Models;
using ElriDex.Services;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;
using BudgetModule.BLL.Models.PMS;
using System.Data;
using System.Linq;
using TorviVan.Controllers;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Services.IDP
{
    public class IudfService : BaseController<Iudf>
    {
        /// <summary>
        /// Lets the service be created without a core argument; the core is taken from
        /// ModelCoreProviderHelper.CoreFetcher instead.
        /// </summary>
        public IudfService() : base(ModelCoreProviderHelper.CoreFetcher())
        {

        }
        public IudfService(LordenixCore core) : base(core) { }

        public void SetupInitialData()
        {
            // Seeds only into an empty table, so a second call, or a table that already has any
            // row, leaves the data as it is.
            if (new Iudf(Core).GetList().Count > 0)
                return;

            // Inserts codes 01 to 04, with both timestamps set to the database server's current
            // time.
            Core.Database.Run(@"INSERT INTO " + new Iudf(Core).TableName + @"
([CreationDate] ,[LastUpdateDate] ,[Code] ,[Name])
	 VALUES
(GETDATE() ,GETDATE() ,'01' ,'Spatial integration')
,(GETDATE() ,GETDATE() ,'02' ,'Inclusion and access')
,(GETDATE() ,GETDATE() ,'03' ,'Growth')
,(GETDATE() ,GETDATE() ,'04' ,'Governance')");
        }

        public override ErrorCollection CanDelete(Iudf data)
        {
            var errors = new ErrorCollection();

            DataTable dtMTIDP = Core.Database.FillTable($@"SELECT * FROM {new Sdbip(Core).TableName}
				 WHERE IudfId = {data.ID}");
            if (dtMTIDP.Rows.Count > 0)
                errors.Add(ElriDex.Enums.Severity.Error, $@"The IUDF cannot be deleted because it is still in use by the SDBIP(s) with code(s): 
					{string.Join(", ", dtMTIDP.Rows.Cast<DataRow>().Select(row => row["code"]))}");

            return errors;
        }
    }
}
