/*
 * Exception that carries an ErrorCollection. The parameterless and string constructors create a
 * new collection, and the string constructor adds its text as one ERROR entry.
 */
using ElriDex.Enums;
using ElriDex.Models;
using System;

namespace ElriDex.Models.Exceptions
{
    public class ValidationException: Exception
    {
        public ErrorCollection ErrorCollection { get; set; }

        public ValidationException()
        {
            ErrorCollection = new ErrorCollection();
        }

        public ValidationException(string errorMessage)
        {
            ErrorCollection = new ErrorCollection();
            ErrorCollection.Add(Severity.ERROR, errorMessage);
        }

        public ValidationException(ErrorCollection errorCollection)
        {
            // Stores the caller's own collection, so later changes to it show through this
            // exception.
            this.ErrorCollection = errorCollection;
        }
    }
}
