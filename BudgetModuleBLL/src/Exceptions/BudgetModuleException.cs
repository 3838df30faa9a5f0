/*
 * General error type for the budget module, deriving straight from Exception. Its constructors add
 * no state of their own and only pass a message, inner exception or serialized data to the base.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace BudgetModule.BLL.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class BudgetModuleException : Exception
    {
        // Constructors
        public BudgetModuleException()
        {
        }

        public BudgetModuleException(string message)
            : base(message)
        {
        }

        public BudgetModuleException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Used when the exception is rebuilt from serialized data.
        /// </summary>
        protected BudgetModuleException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
