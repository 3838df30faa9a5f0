/*
 * Stock item model for the StkItem table, keyed by StockLink, with the base class's user-defined
 * field store; it implements the user-defined field interface so those values can be loaded from a
 * row.
 */
using System;
using System.Collections.Generic;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.UserDefinedField;

namespace EvolutionLibrary.Contracts.Models.StockItem
{
	[Serializable()]
    public partial class EvolutionStockItem : BaseEvolutionModel, IEvolutionUserDefinedFieldModel
	{
	    public override string TableName => "StkItem";

	    /// <summary>
	    /// A new dictionary on each read, holding one key taken from the current StockLink value.
	    /// </summary>
	    public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object> { { "StockLink", StockLink } };

        public long StockLink { get; set; }
        public string Code { get; set; }
		public string Description_1 { get; set; }
		public string Description_2 { get; set; }
		public long GroupID { get; set; }
		public decimal Qty_On_Hand { get; set; }
		public decimal QtyOnPO { get; set; }
		public decimal QtyOnSO { get; set; }
		public string cExtDescription { get; set; }
	}
}
