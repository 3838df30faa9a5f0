/*
 * Names the short string codes of two licensed modules.
 */
namespace BudgetModule.BLL.Helpers {
    public static class LicenseModuleCodes {
        public const string PMS = "PMS";
        public const string ASSET_VERIFICATION = "AV";
    }
}
