/*
 * Blocks deleting a strategic objective while the latest version of any SDBIP still references it.
 * Older SDBIP versions are ignored.
 */
using System.Linq;
using Lordenix;
using ElriDex.Models;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;

namespace BudgetModule.BLL.Services.IDP
{
	public class StrategicObjectiveService: BaseController<StrategicObjective>
	{
		public StrategicObjectiveService(LordenixCore core)
			: base(core)
		{ }

		public override ErrorCollection CanDelete(StrategicObjective data)
		{
			ErrorCollection errorCollection = new ErrorCollection();

			// The inner query finds the highest InternalVersion for each VersionIndependendId and
			// Code pair, and the join keeps only that row. For example, if an SDBIP has versions 1
			// and 2 and only version 1 uses this objective, no rows come back and deletion is
			// allowed.
			var sdbips = Core.Database.FillTable($@"SELECT sdbipUnique.* FROM {new Sdbip(Core).TableName} sdbipUnique
				INNER JOIN
					(SELECT[Code], [VersionIndependendId], MAX(InternalVersion) AS InternalVersion FROM {new Sdbip(Core).TableName}
			GROUP BY[VersionIndependendId], [Code]) groupedSDBIP
ON sdbipUnique.[VersionIndependendId] = groupedSDBIP.[VersionIndependendId] AND sdbipUnique.[Code] = groupedSDBIP.[Code]
AND sdbipUnique.InternalVersion = groupedSDBIP.InternalVersion where StrategicObjectiveId = {data.ID}");

			if (sdbips.Rows.Count > 0)
			{
				// Lists the code of each latest-version SDBIP that still references this
				// objective, joined with commas.
				errorCollection.Add(ElriDex.Enums.Severity.Block,
					$@"The Strategic Objective cannot be deleted because it is still in use by the SDBIP(s) with code(s): 
					{string.Join(", ", sdbips.Rows.Cast<System.Data.DataRow>().Select(row => row["code"]))}");
			}

			return errorCollection;
		}
	}
}
