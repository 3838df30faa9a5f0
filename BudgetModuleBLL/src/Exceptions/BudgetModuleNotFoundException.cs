/*
 * Not-found error for the budget module. It derives from ArgumentNullException, so handlers for
 * that type also catch it, and its constructors only forward to the base.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace BudgetModule.BLL.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class BudgetModuleNotFoundException : ArgumentNullException
    {
        public BudgetModuleNotFoundException() { }
        public BudgetModuleNotFoundException(string paramName) : base(paramName) { }
        /// <summary>
        /// Builds the message from both arguments: paramName "Account" and id 42 give "Could not
        /// find Account with id 42", and paramName is also kept as ParamName.
        /// </summary>
        public BudgetModuleNotFoundException(string paramName, long id) : base(paramName, $"Could not find {paramName} with id {id}") { }
        public BudgetModuleNotFoundException(string message, Exception innerException) : base(message, innerException) { }
        public BudgetModuleNotFoundException(string paramName, string message) : base(paramName,message) { }
        protected BudgetModuleNotFoundException(
        SerializationInfo info,
        StreamingContext context) : base(info, context) { }
    }
}
