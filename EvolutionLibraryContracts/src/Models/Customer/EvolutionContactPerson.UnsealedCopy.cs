/*
 * Maps a contact person to the _rtblPeople table for the base model. PrimaryKeys builds a new
 * one-entry dictionary keyed "idPeople" on every read, so it always holds the current idPeople
 * value.
 */
using System;
using System.Collections.Generic;
using EvolutionLibrary.Contracts.Models.UserDefinedField;

namespace EvolutionLibrary.Contracts.Models.Customer
{
	/// <summary>
	/// Contact person model
	/// </summary>
	public class EvolutionContactPerson : BaseEvolutionModel, IEvolutionUserDefinedFieldModel
	{

		/// <summary>
		/// A new dictionary is built on each access, so changes callers make to it are not kept.
		/// </summary>
		public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object>()
		{
			{ nameof(idPeople), idPeople }
		};

		public long idPeople {get;set;}

		public string cAddress { get; set; }

		/// <summary>
		/// Non-nullable, so an unset birth date reads as DateTime.MinValue rather than null.
		/// </summary>
		public DateTime dBirthDate { get; set; }

		public string cDescription { get; set; }

		public string cEmail { get; set; }

		public string cTelFax { get; set; }

		public string cFirstName { get; set; }

		public string cDisplayName { get; set; }

		public string cInitials { get; set; }

		public string cLastName { get; set; }

		public string cPostalAddress { get; set; }

		public string cTelHome { get; set; }

		public string cTelMobile { get; set; }

		public string cTelWork { get; set; }

		public string cTitle { get; set; }

		public string cWebPage { get; set; }

        public override string TableName => "_rtblPeople";
    }
}
