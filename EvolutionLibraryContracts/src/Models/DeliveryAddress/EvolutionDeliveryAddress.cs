/*
 * Plain data holder for a delivery address, with five address lines, a postal code, contacts and
 * phone numbers. IAccountId holds the account number, and IdcModule holds an AddressModule enum
 * value. It does not derive from BaseEvolutionModel, so it declares no table name or keys.
 */
using EvolutionLibrary.Contracts.Enums.DeliveryAddress;
using EvolutionLibrary.Contracts.Models.Customer;

namespace EvolutionLibrary.Contracts.Models.DeliveryAddress
{
	public class EvolutionDeliveryAddress
	{
		public int IdDelAddress { get; set; }

		public int IAccountId { get; set; }

		public string CDelAddress1 { get; set; }

		public string CDelAddress2 { get; set; }

		public string CDelAddress3 { get; set; }

		public string CDelAddress4 { get; set; }

		public string CDelAddress5 { get; set; }

		public string DeliveryAddressCode { get; set; }

		public string CDescription { get; set; }

		public string CDelContact1 { get; set; }

		public string CDelContact2 { get; set; }

		public string CDelCellular { get; set; }

		public string CDelTelephone1 { get; set; }

		public string CDelTelephone2 { get; set; }

		public string CDelFax { get; set; }

		public string CEmail { get; set; }

		public string CDelAddressPc { get; set; }

		public AddressModule IdcModule { get; set; }
	}
}
