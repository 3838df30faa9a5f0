using Newtonsoft.Json;
using System;
namespace Evoflow
{
    public interface IFlowCondition
    {
        /// <summary>
        /// Returns true or false for the given FlowStatus.
        /// </summary>
        Boolean Validate(FlowStatus status);
    }
}
