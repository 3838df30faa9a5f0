using System;

namespace EvolutionLibrary.Contracts.Attributes
{
	/// <summary>
	/// Marks a property that is read from the database but never written to it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class EvoDBReadOnlyAttribute : Attribute
	{
	}
}
