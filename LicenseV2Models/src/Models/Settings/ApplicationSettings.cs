/*
 * Application-wide settings object built on DataAwareSettingsObject. It holds the home currency
 * ID, whether to send email when a contract is created and the address to use, and the number of
 * decimals for purchase, sales, quantity, totals, exchange rate and discount values.
 */
namespace LicenseV2Models.Models.Settings
{
    public class ApplicationSettings : Lordenix.DataAwareObject.SettingsObject.DataAwareSettingsObject
    {
        public ApplicationSettings() : this(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
        public ApplicationSettings(Lordenix.LordenixCore core) : base(core, "")
        {
        }

        public long HomeCurrencyId { get; set; }
        public bool SendEmailOnContractCreation { get; set; }
        public string EmailAddress { get; set; }
        public int NumberOfDecimalsPurchase { get; set; }
        public int NumberOfDecimalsSales { get; set; }
        public int NumberOfDecimalsQuantity { get; set; }
        public int NumberOfDecimalsTotals { get; set; }
        public int NumberOfDecimalsExchangeRate { get; set; }
        public int NumberOfDecimalsDiscount { get; set; }
    }
}
