/*
 * An email template record saved through DataAwareObject that holds a subject and a body for one
 * EmailType. The parameterless constructor takes its core from the shared provider helper.
 */
using Lordenix.DataAwareObject;
using BudgetModule.BLL.Enums;

namespace BudgetModule.BLL.Models
{
	public class EmailTemplate : DataAwareObject
	{
		public EmailTemplate() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
		{
		}
		public EmailTemplate(Lordenix.LordenixCore core) : base(core)
		{
		}
		public string Body { get; set; }
		public string Subject { get; set; }
		public EmailType EmailType { get; set; }
	}
}
