/*
 * Supplies a property validation attribute that rejects an int value differing from the current
 * SCOA version id in MunicipalSettings.
 */
namespace BudgetModule.BLL.Helpers
{
	using System;
	using System.Diagnostics.CodeAnalysis;

	using BudgetModule.BLL.Models;

	[ExcludeFromCodeCoverage]
	public class CustomValidators
	{
		[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
		public sealed class ScoaShouldMatchCurrentAttribute : System.ComponentModel.DataAnnotations.ValidationAttribute
		{
			protected override System.ComponentModel.DataAnnotations.ValidationResult IsValid(
				object value,
				System.ComponentModel.DataAnnotations.ValidationContext validationContext)
			{
				// Null and non-int values count as valid, so this attribute can only ever reject
				// an int.
				if (value == null || !(value is int))
				{
					return System.ComponentModel.DataAnnotations.ValidationResult.Success;
				}

				if (ScoaVersionMatchesCurrentVersion((int)value))
				{
					return System.ComponentModel.DataAnnotations.ValidationResult.Success;
				}

				// A set ErrorMessage takes priority; otherwise the message names the member and
				// object type. The member name is reported as the failing member.
				return new System.ComponentModel.DataAnnotations.ValidationResult(this.ErrorMessage ??
						  string.Format(
							  "{0} of {1} is not inline with the current DORDERA SCOA version",
							  validationContext.MemberName,
							  validationContext.ObjectType), new[] { validationContext.MemberName });
			}

			private bool ScoaVersionMatchesCurrentVersion(int value)
			{
				// Settings are created and loaded on every check, so this code keeps no version
				// between validations.
				var settings = new MunicipalSettings();
				settings.Load();
				return value == settings.CurrentDorderaSCOAVersionId;
			}
		}
	}
}
