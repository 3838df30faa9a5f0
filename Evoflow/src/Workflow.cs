/*
 * Loads a workflow header and reads its ordered member steps. GetLength counts the member rows,
 * and GetStep maps a sequence number to a status id and loads it as a WorkflowStep. When no
 * workflow matches, Id stays -1, so later member queries find nothing. Every method uses
 * FlowManager.Database when no database is given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Evoflow
{
	public class Workflow
	{
		public long Id { get; set; } = -1;
		public string Name { get; set; }
		public string Description { get; set; }

		public Workflow() { }

		/// <summary>
		/// Name and Description stay null and Id stays -1 when no row matches.
		/// </summary>
		public Workflow(long id, Lordenix.Data.Databases.IDatabaseObject db = null)
		{
			var _db = db ?? FlowManager.Database;
			var Parameters = new Dictionary<string, object>() { { "@workflowID", id } };

			DataTable query = _db.FillTable($"select idWorkflow,cName,cDescription  from _btblCMWorkflow where idWorkflow = @workflowID", Parameters);

			if (query.Rows.Count > 0)
			{
				Id = id;
				Name = query.Rows[0]["cName"].ToString();
				Description = query.Rows[0]["cDescription"].ToString();
			}
		}

		public int GetLength(Lordenix.Data.Databases.IDatabaseObject db = null)
		{
			var _db = db ?? FlowManager.Database;
			var Parameters = new Dictionary<string, object>() { { "@wfid", Id  } };

			return _db.RunScalar<int>($"SELECT COUNT(*) from _btblCMWorkflowMembers where iWorkflowID = @wfid", Parameters);
		}

		public WorkflowStep GetStep(int i, Lordenix.Data.Databases.IDatabaseObject db = null)
		{
			var _db = db ?? FlowManager.Database;
			
			// Indexes at or past the member count return null. With 3 members, only 0, 1 and 2 get
			// this far.
			if (i >= GetLength(_db))
				return null;

			var Parameters = new Dictionary<string, object>() { { "@workflowID", Id },
																{ "@sequenceNum", Math.Min(i, GetLength(_db)-1) }};
			
			// Looks the step up by iSequenceNo equal to the index, so sequence numbers and indexes
			// must line up.
			long stepId = _db.RunScalar<int>($"select iWorkflowStatusID from _btblCMWorkFlowMembers where iWorkflowID = @workflowID and iSequenceNo = @sequenceNum", Parameters);

			if (stepId > 0)
			{
				// Passes the caller's db, possibly null, and the step constructor applies the same
				// fallback.
				var step = new WorkflowStep(stepId, db);
				if (i == GetLength(_db))
					step.Id += 1;
				return step;
			}
			else
				return null;
		}
	}
}
