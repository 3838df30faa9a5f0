/*
 * Holds the application version, database version and application location together.
 */
namespace BudgetModule.BLL.Models.Application
{
	public class ApplicationInformation
	{
		public string ApplicationVersion { get; set; }

		public int DatabaseVersion { get; set; }

		public string ApplicationLocation { get; set; }
	}
}
