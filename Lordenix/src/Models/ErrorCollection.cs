using Lordenix.Data.Databases;
using Lordenix.Helpers.Extentions;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Lordenix.Models
{
	/// <summary>
	/// The error message collection class that holds properties for ErrorCollection.
	/// It includes a list of error messages grouped into this class. 
	/// </summary>
	public class ErrorCollection
	{
		/// <summary>
		/// The list of error messages.
		/// </summary>
		public List<ErrorMessage> Errors { get; set; } = new List<ErrorMessage>();
		/// <summary>
		/// The ErrorCollection constructor.
		/// </summary>
		public ErrorCollection()
		{
		}
		/// <summary>
		/// The ErrorCollection constructor.
		/// </summary>
		/// <param name="validationResults">The validation results from a model.</param>
		[ExcludeFromCodeCoverage]
		public ErrorCollection(IEnumerable<ValidationResult> validationResults)
		{
			// Every validation result becomes an ERROR entry, so HasErrors is true whenever the
			// input is non-empty.
			foreach (var res in validationResults)
			{
				this.Add(Severity.ERROR, res.ErrorMessage);
			}
		}
		/// <summary>
		/// Adds an error message to the collection.
		/// </summary>
		/// <param name="errorMessage">The error message to be added.</param>
		public void Add(ErrorMessage errorMessage)
		{
			this.Errors.Add(errorMessage);
		}
		/// <summary>
		/// Sets the message and severity to the error message.
		/// </summary>
		/// <param name="message">The message to be set to the error message.</param>
		/// <param name="severity">The severity to be set to the error message.</param>
		public void Add(Severity severity, string message)
		{
			this.Add(new ErrorMessage(){Severity = severity, Message = message});
		}
		/// <summary>
		/// Adds line number to the start of error messages.
		/// </summary>
		/// <param name="lineNumber">The line number to be added to the error message.</param>
		public void AddLineNumber(int lineNumber)
		{
			// Calling this more than once prefixes each message again, for example "Line 3: Line
			// 3: ...".
			this.Errors.ForEach(e => e.Message = $"Line {lineNumber}: " + e.Message);
		}
		/// <summary>
		/// Sets the severity and message to the error message.
		/// </summary>
		/// <param name="message">The message to be set to the error message.</param>
		/// <param name="severity">The severity set to the error message, ERROR if none specified.</param>
		public void Add(string message, Severity severity = Severity.ERROR)
		{
			this.Add(new ErrorMessage(){Severity = severity, Message = message});
		}
		/// <summary>
		/// Appends the errors of another error collection to this one.
		/// </summary>
		/// <param name="errorCollection">The error collection to merge in.</param>
		public void Merge(ErrorCollection errorCollection)
		{
			// Only references are appended, so ErrorMessage objects are shared between both
			// collections afterwards.
			this.Errors.AddRange(errorCollection.Errors);
		}
		/// <summary>
		/// Checks if the error severity equals to one of the given severities.
		/// </summary>
		/// <returns>True if the error severity is either ERROR or FATAL, false if not.</returns>
		public bool HasErrors()
		{
			// Only ERROR and FATAL count; other severities stay in the list without failing the
			// check.
			return this.Errors.Any(e => e.Severity == Severity.ERROR || e.Severity == Severity.FATAL);
		}
	}
	/// <summary>
	/// The error message class that holds properties for ErrorMessage.
	/// It includes the message, error severity and error payload used in ErrorCollection. 
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class ErrorMessage
	{
		/// <summary>
		/// The error message.
		/// </summary>
		public string Message { get; set; }
		/// <summary>
		/// The error severity.
		/// </summary>
		public Severity Severity { get; set; }
		/// <summary>
		/// The error payload (item that was validated).
		/// </summary>
		public object PayLoad { get; set; }
	}
}
