using System;
using System.Linq;

namespace Lordenix.Data.Queryable
{
	/// <summary>
	/// Marks a class for the queryable model; not inherited through the attribute itself, but the
	/// lookup in LordenixDbContext asks for inherited attributes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class ODataAttribute : Attribute
	{
		public string ControllerName { get; set; }

		public ODataAttribute(string controllerName)
		{
			this.ControllerName = controllerName;
		}
	}
}
