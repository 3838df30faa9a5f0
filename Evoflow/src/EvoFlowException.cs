/*
 * Exception for workflow failures. WorkflowId and WorkflowStep have internal setters, so only code
 * in this assembly can attach the failing workflow and step.
 */
using System;

namespace Evoflow
{
    public class EvoFlowException : Exception
    {
        public long WorkflowId { get; internal set; }
        public WorkflowStep WorkflowStep { get; internal set; }

        public EvoFlowException(string message)
            : base(message)
        {
        }

        public EvoFlowException(string message, Exception innerException) 
            : base (message, innerException)
        {
        }
    }
}
