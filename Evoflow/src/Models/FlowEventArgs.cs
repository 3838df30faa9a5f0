/*
 * Small carriers: event args that wrap a FlowStatus, and request models that name a flow by object
 * and category, extended with a workflow id, a message or a step count.
 */
using System;

namespace Evoflow.Models
{
	public class FlowStatusArgs : EventArgs
	{
		public FlowStatus Status { get; set; }
	}

	public class FlowStatusModel
	{
		public int ObjectID { get; set; }
		public int CategoryID { get; set; }
	}

	public class FlowCeateModel : FlowStatusModel
	{
		public int WorkflowID { get; set; }
	}

	public class FlowModelWithMessage : FlowStatusModel
	{
		public string Message { get; set; }
	}

	public class FlowModelReject : FlowModelWithMessage
	{
		public int StepsBack { get; set; }
	}
}
