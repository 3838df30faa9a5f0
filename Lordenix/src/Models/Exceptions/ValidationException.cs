using System;

namespace Lordenix.Models.Exceptions
{
	/// <summary>
	/// Exception to be specifically thrown if validation failed.
	/// </summary>
	public class ValidationException : Exception
	{
		/// <summary>
		/// The hold the error collection of the validation.
		/// </summary>
		public ErrorCollection ErrorCollection { get; set; }
		/// <summary>
		/// The basic constructor.
		/// </summary>
		public ValidationException()
		{
			this.ErrorCollection = new ErrorCollection();
		}
		/// <summary>
		/// The message only constructor.
		/// </summary>
		/// <param name="errorMessage">The message of the validation error.</param>
		public ValidationException(string errorMessage)
		{
			this.ErrorCollection = new ErrorCollection();
			// The single message is stored with ERROR severity so HasErrors reports it.
			this.ErrorCollection.Add(Severity.ERROR, errorMessage);
		}
		/// <summary>
		/// The error collection constructor.
		/// </summary>
		/// <param name="errorCollection">The error collection of the validation.</param>
		public ValidationException(ErrorCollection errorCollection)
		{
			// The given collection is stored as passed, so a null argument leaves ErrorCollection
			// null.
			this.ErrorCollection = errorCollection;
		}
	}
}
