/*
 * Exception that also records the workflow id and the step it relates to.
 */
using System;
namespace Evoflow.Exceptions
{
    public class EvoFlowException : Exception
    {
        public EvoFlowException(string message) : base(message) { }


        public EvoFlowException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Only this assembly can set these; if never set, the id stays 0 and the step stays null.
        /// </summary>
        public long WorkflowId { get; internal set; }
        public WorkflowStep WorkflowStep { get; internal set; }
    }

}
