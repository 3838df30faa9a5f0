namespace Lordenix.Models
{
	/// <summary>
	/// Severity of an <see cref="ErrorMessage"/>. Lower values are more severe, with 0 meaning
	/// unspecified.
	/// </summary>
	public enum Severity
	{
		UNSPECIFIED = 0,
		FATAL,
		ERROR,
		WARNING,
		INFO,
	}
}
