/*
 * Defines an out-of-range argument error for the budget module. It derives from
 * ArgumentOutOfRangeException, so handlers for either type catch it. Every constructor only passes
 * its arguments on to the matching base constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace BudgetModule.BLL.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class BudgetModuleArgumentOutOfRangeException : ArgumentOutOfRangeException
    {
        public BudgetModuleArgumentOutOfRangeException() { }
        public BudgetModuleArgumentOutOfRangeException(string paramName) : base(paramName) { }
        public BudgetModuleArgumentOutOfRangeException(string paramName, string message) : base(paramName, message) { }
        /// <summary>
        /// Unlike the other overloads, the first string here is the message, not a parameter name.
        /// </summary>
        public BudgetModuleArgumentOutOfRangeException(string message, Exception inner) : base(message, inner) { }
        public BudgetModuleArgumentOutOfRangeException(string paramName, object actualValue, string message) : base(paramName, actualValue, message) { }
        protected BudgetModuleArgumentOutOfRangeException(
        SerializationInfo info,
        StreamingContext context) : base(info, context) { }
    }
}
