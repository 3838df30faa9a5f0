/*
 * Loads one workflow status by id into Id, Code and Description. When no row matches, all of them
 * keep their defaults, so Id stays 0. Uses FlowManager.Database when no database is given.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Evoflow
{
	public class WorkflowStep
	{
		public long Id { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }

		public WorkflowStep() {}

		public WorkflowStep (long id, Lordenix.Data.Databases.IDatabaseObject db = null) 
		{
			var _db = db ?? FlowManager.Database;

			var Parameters = new Dictionary<string, object>() { { "@id", id } };

			DataTable query = _db.FillTable($"select idWorkflowStatus,cStatusCode,cDescription  from _btblCMWorkflowStatus where idWorkflowStatus = @id", Parameters);

			if (query.Rows.Count > 0)
			{
				Id = id;
				Code = query.Rows[0]["cStatusCode"].ToString();
				Description = query.Rows[0]["cDescription"].ToString();
			}
		}
	}
}
