/*
 * Manages MTSF outcome records. Deletion is blocked while any SDBIP row references the outcome,
 * and SetupInitialData fills an empty table with a fixed list of fourteen outcomes.
 */
using System.Linq;
using Lordenix;
using ElriDex.Models;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;

namespace BudgetModule.BLL.Services.IDP
{
	public class MtsfService : BaseController<Mtsf>
	{
		public MtsfService(LordenixCore core)
			: base(core)
		{ }

		/// <summary>
		/// Returns an empty collection when deletion is allowed. Otherwise it returns a single
		/// Block-severity error naming the referencing SDBIPs.
		/// </summary>
		public override ErrorCollection CanDelete(Mtsf data)
		{
			ErrorCollection errorCollection = new ErrorCollection();

			// Rows are matched on MtsfId against this outcome's ID, across every SDBIP version, so
			// an old version alone still blocks deletion.
			var sdbips = Core.Database.FillTable($@"SELECT * FROM {new Sdbip(Core).TableName}
				 WHERE MtsfId = {data.ID}");

			// The message joins the code column of every matching row with commas. Several rows
			// that share a code will list that code more than once.
			if (sdbips.Rows.Count > 0)
			{
				errorCollection.Add(ElriDex.Enums.Severity.Block,
					$@"The MTSF cannot be deleted because it is still in use by the SDBIP(s) with code(s): 
					{string.Join(", ", sdbips.Rows.Cast<System.Data.DataRow>().Select(row => row["code"]))}");
			}

			return errorCollection;
		}

		public void SetupInitialData()
		{
			// The whole list is loaded only to count it. If even one row exists, seeding is
			// skipped entirely, so repeated calls add nothing and a partial table is not topped
			// up.
			var mtsfs = new Mtsf(Core).GetList().Count;
			if (mtsfs > 0)
			{
				return;
			}

			// Inserts fourteen rows coded '01' to '14'. SQL Server's GETDATE sets the creation and
			// last-update dates at insert time.
			Core.Database.Run($@"INSERT INTO {new Mtsf(Core).TableName}
([CreationDate] ,[LastUpdateDate] ,[Code] ,[Name])
	 VALUES
(GETDATE() ,GETDATE() ,'01' ,'Quality basic education')
,(GETDATE() ,GETDATE() ,'02' ,'A long and healthy life for all South Africans')
,(GETDATE() ,GETDATE() ,'03' ,'All people in South Africa are and feel safe')
,(GETDATE() ,GETDATE() ,'04' ,'Decent employment through inclusive growth')
,(GETDATE() ,GETDATE() ,'05' ,'A skilled and capable workforce to support an inclusive growth path')
,(GETDATE() ,GETDATE() ,'06' ,'An efficient, competitive and responsive economic infrastructure network')
,(GETDATE() ,GETDATE() ,'07' ,'Vibrant, equitable, sustainable rural communities contributing towards food security for all')
,(GETDATE() ,GETDATE() ,'08' ,'Sustainable human settlements and improved quality of household life')
,(GETDATE() ,GETDATE() ,'09' ,'Responsive, accountable, effective and efficient local government')
,(GETDATE() ,GETDATE() ,'10' ,'Protect and enhance our environmental assets and natural resources')
,(GETDATE() ,GETDATE() ,'11' ,'Create a better South Africa and contribute to a better Africa and a better world')
,(GETDATE() ,GETDATE() ,'12' ,'An efficient, effective and development-oriented public service')
,(GETDATE() ,GETDATE() ,'13' ,'A comprehensive, responsive and sustainable social protection system')
,(GETDATE() ,GETDATE() ,'14' ,'A diverse, socially cohesive society with a common national identity')
");
		}

	}
}
