/*
 * Makes a property required only when a delegate on the model returns true for another property's
 * value. Both the delegate and the other property are found by reflection at validation time,
 * including non-public members.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace EvolutionLibrary.Contracts.Attributes
{
	/// <summary>
	/// Requires a value only while the predicate member (a Predicate field or property of the
	/// model) holds for the value of the other property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RequiredIfAttribute : ValidationAttribute
	{
		private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public RequiredIfAttribute(string otherPropertyName, string predicateName)
		{
			OtherPropertyName = otherPropertyName;
			PredicateName = predicateName;
		}

		public string OtherPropertyName { get; }

		public string PredicateName { get; }

		protected override ValidationResult IsValid(object value, ValidationContext validationContext)
		{
			var instance = validationContext.ObjectInstance;
			var type = instance.GetType();
			var otherValue = type.GetProperty(OtherPropertyName, MemberFlags)?.GetValue(instance);
			// The predicate is looked up as a field first and then as a property. If neither
			// exists, or the value is not a delegate, validation passes.
			var predicate = (type.GetField(PredicateName, MemberFlags)?.GetValue(instance)
				?? type.GetProperty(PredicateName, MemberFlags)?.GetValue(instance)) as Delegate;

			if (predicate == null || !(bool)predicate.DynamicInvoke(otherValue))
			{
				return ValidationResult.Success;
			}

			// Whitespace-only strings count as missing, so " " fails while "0" passes.
			if (value == null || (value is string text && string.IsNullOrWhiteSpace(text)))
			{
				return new ValidationResult(ErrorMessage ?? $"{validationContext.DisplayName} is required.", new[] { validationContext.MemberName });
			}
			return ValidationResult.Success;
		}
	}
}
