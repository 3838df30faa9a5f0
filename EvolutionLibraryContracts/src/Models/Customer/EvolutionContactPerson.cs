/*
 * Model of one _rtblPeople row keyed by idPeople, with property names following the column names;
 * it also implements IEvolutionUserDefinedFieldModel, which lets the base class's user-defined
 * field loading accept it.
 */
using System;
using System.Collections.Generic;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.UserDefinedField;

namespace EvolutionLibrary.Contracts.Models.Customer
{
    [Serializable()]
    public sealed class EvolutionContactPerson : BaseEvolutionModel, IEvolutionUserDefinedFieldModel
    {
        public override string TableName => "_rtblPeople";

        /// <summary>
        /// A new dictionary is built on each read, so it always reflects the current idPeople.
        /// </summary>
        public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object> { { "idPeople", idPeople } };

        /// <summary>
        /// Zero until set; the contact person service's Create replaces it with the id the save
        /// procedure returns, when one is returned.
        /// </summary>
        public long idPeople { get; set; }
        public string cAddress { get; set; }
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
    }
}
