using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using EvolutionLibrary.Contracts.Exceptions;

namespace EvolutionLibrary.Contracts.Helpers
{
	public static class ValidationHelper
	{
		/// <summary>
		/// Checks every data annotation of the model (and IValidatableObject) and throws one
		/// EvolutionLibraryValidationException holding all messages.
		/// </summary>
		public static void Validate(object model)
		{
			var results = new List<ValidationResult>();
			if (!Validator.TryValidateObject(model, new ValidationContext(model), results, true))
			{
				throw new EvolutionLibraryValidationException(results.Select(r => r.ErrorMessage).ToArray());
			}
		}
	}
}
