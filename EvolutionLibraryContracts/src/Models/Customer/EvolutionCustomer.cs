using System.Collections.Generic;
using EvolutionLibrary.Contracts.Models.UserDefinedField;

namespace EvolutionLibrary.Contracts.Models.Customer
{
	/// <summary>
	/// Customer Model
	/// </summary>
    public class EvolutionCustomer : BaseEvolutionModel, IEvolutionUserDefinedFieldModel
    {
		/// <summary>
		/// Table name of the model in the Evolution database.
		/// </summary>
		public override string TableName => "Client";

		/// <summary>
		/// Primary keys for the customer model.
		/// </summary>
		public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object>()
		{
			{ nameof(DCLink), DCLink }
		};

		public string CAccDescription { get; set; }

		/// <summary>
		/// A whole-number limit, while DCBalance is decimal.
		/// </summary>
		public long Credit_Limit { get; set; }

		public string Addressee { get; set; }

		public int IAgentID { get; set; }

		public string BankAccNum { get; set; }

		public string Account { get; set; }

		public string Name { get; set; }

		public string Email { get; set; }

		/// <summary>
		/// DCLink is the primary key, though it is declared mid-list.
		/// </summary>
		public int DCLink { get; set; }

		public bool On_Hold { get; set; }

		public string Telephone { get; set; }

		public string Telephone2 { get; set; }

		public string Title { get; set; }

		public string CWebpage { get; set; }

		public decimal DCBalance { get; set; }
    }
}
