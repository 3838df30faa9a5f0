/*
 * Holds the event payloads raised when a workflow moves to its next step or is rejected, plus a
 * data-aware settings model. Both event types take user, category, object and resolution in their
 * constructors. Their private setters leave handlers a read-only view. The settings model carries
 * only the UseWorkflows flag and gets its core like the other models.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Newtonsoft.Json;
using System;

namespace Evoflow.Models
{
	public class WorkflowNextStepEventArgs : EventArgs
	{
		public int UserId { get; private set; }
		public int CategoryId { get; private set; }
		public int ObjectId { get; private set; }
		public string Resolution { get; private set; }

		/// <summary>
		/// Values are set only here, so subscribers see exactly what the raiser passed.
		/// </summary>
		public WorkflowNextStepEventArgs(int userId, int categoryId, int objectId, string resolution)
		{
			this.UserId = userId;
			this.CategoryId = categoryId;
			this.ObjectId = objectId;
			this.Resolution = resolution;
		}
	}

	public class WorkflowRejectedEventArgs : EventArgs
	{
		public int UserId { get; private set; }
		public int CategoryId { get; private set; }
		public int ObjectId { get; private set; }
		public string Resolution { get; private set; }

		public WorkflowRejectedEventArgs(int userId, int categoryId, int objectId, string resolution)
		{
			this.UserId = userId;
			this.CategoryId = categoryId;
			this.ObjectId = objectId;
			this.Resolution = resolution;
		}
	}

	public class WorkflowSettings : Lordenix.DataAwareObject.DataAwareObject
	{
		/// <summary>
		/// Takes its core from the shared fetcher when none is given.
		/// </summary>
		public WorkflowSettings() : base(ModelCoreProviderHelper.CoreFetcher.Invoke())
		{
		}
		public WorkflowSettings(LordenixCore core) : base(core)
		{
		}

		public bool UseWorkflows { get; set; }
	}
}
