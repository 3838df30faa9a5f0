/*
 * Describes one stock item row, with its table name and key column given by the attribute on the
 * class. The stock item service reads rows from _as_LinkedStock and maps them onto this class. Id
 * and IdStock are one value under two names, and each other property carries one column value.
 */
using EvolutionLibrary.Contracts.Attributes;
using EvolutionLibrary.Contracts.Models.BaseClasses;

namespace EvolutionLibrary.Contracts.Models.StockItem
{
	[EvoDBTableAttribute("CI_Item", KeyFieldName = "idStock", ParentTableName = null, SequenceFieldName = null)]
	public partial class EvolutionStockItem : BaseEvolutionModel
	{
		/// <summary>
		/// The new modifier hides the base Id rather than overriding it. Reads and writes made
		/// through this type go to IdStock. Code holding the object as a BaseEvolutionModel reaches
		/// the base member instead.
		/// </summary>
		public new long Id { get { return IdStock; } set { IdStock = value; } }

		/// <summary>
		/// Any value assigned through Id also lands here, so setting Id changes this
		/// attribute-marked key.
		/// </summary>
		[EvoDBReadOnly]
		public long IdStock { get; set; }
		public int ICode { get; set; }
		public string SCode { get; set; }
		public string SDesc { get; set; }
		public string Sheetdescription1 { get; set; }
		public string Sheetdescription2 { get; set; }
		public string Sheetdescription3 { get; set; }
		public int IGroupID { get; set; }
		public string SGroup { get; set; }
		public int IStatus { get; set; }
		public string SUnit { get; set; }
		public bool WIP { get; set; }
		public bool VAT { get; set; }
		public decimal DPrice { get; set; }
		public int DateCreated { get; set; }
		public int DateLastModified { get; set; }
		public int DateCreatedConv { get; set; }
		public int DateLastModConv { get; set; }
		public decimal DReorderQty { get; set; }
		public decimal DMinimumQty { get; set; }
		public decimal DMakeQty { get; set; }
		public decimal ExpectedLead { get; set; }
		public decimal ABCCode { get; set; }
		public decimal DSellingPrice { get; set; }
		public decimal Dselprice2 { get; set; }
		public decimal DCost { get; set; }
		public decimal ATD { get; set; }
		public bool StockTracking { get; set; }
		public string Barcode { get; set; }
		public bool BIgnorePrice { get; set; }
		public int DateLastStockTake { get; set; }
		public int DateNextStockTake { get; set; }
		public int CountryOfOrigin { get; set; }
		public int SuperGrpID { get; set; }
		public decimal StockManMethod { get; set; }
		public int BatchQty { get; set; }
		public decimal SerialNo { get; set; }
		public decimal ItemDim1 { get; set; }
		public decimal ItemDim2 { get; set; }
		public decimal ItemDim3 { get; set; }
		public string PriceChangeReason { get; set; }
		public decimal CatalogueRef { get; set; }
		public decimal CostPriceforeignClink { get; set; }
		public decimal CostPriceCurrencies { get; set; }
		public decimal PriceCurrencies { get; set; }
		public string ExtraInfoOnRequisitions { get; set; }
		public decimal ExtraInfo { get; set; }
		public decimal Discount { get; set; }
	}
}
