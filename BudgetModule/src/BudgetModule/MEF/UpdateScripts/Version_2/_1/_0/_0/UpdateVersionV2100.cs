using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._0._0
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV2100 : BudgetModuleUpdateVersion
    {

        public UpdateVersionV2100()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // The list order follows the scripts' run orders: DropObsoleteColumns 1,
            // UpdateLicenseWebSessionTable 2, UpdateCustomerTransactionView 3,
            // UpdateContractRetentionColumns 4, UpdateAccountExtensionIudfMtsf 6 and
            // UpdateApiServerApiType 7.
            UpdateScripts = new List<IUpdateScripts>
            {
                new Scripts.DropObsoleteColumns(),
                new Scripts.UpdateLicenseWebSessionTable(),
                new Scripts.UpdateCustomerTransactionView(),
                new Scripts.UpdateContractRetentionColumns(),
                new Scripts.UpdateNewAllVersionColumns(),
                new Scripts.UpdateAccountExtensionIudfMtsf(),
                new Scripts.UpdateApiServerApiType()
            };
        }


        public override string ApplicationVersion { get { return "2.1.0.0"; } }
        public override int DatabaseVersion { get { return 33; } }
        public override bool CanRunUpdateScripts()
        {
            var segmentModelAllVersions = new SegmentModelAllVersions();
            var accountExtension = new AccountExtension();
            var accountExtensionAllVersions = new AccountExtensionAllVersions();
            
            return true;
        }
    }
}
