/*
 * Declares database update 55 as a fixed list of six scripts, built once in the constructor. It
 * pairs them with database version 55 and application version 2.3.2.5.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using DORDERA.MEF.UpdateScripts.Version_55.Scripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_55
{
    public class UpdateVersion55 : BudgetModuleUpdateVersion
    {
        public UpdateVersion55()
        {
            // UpdateScripts is filled here, so it is set as soon as the object exists.
            InitUpdateScripts();
        }

        void InitUpdateScripts()
        {
            // The scripts are listed in this order; MasterQuery is last.
            UpdateScripts = new List<IUpdateScripts>()
            {
               new UpdateScoaTable(),
               new UpdateSwitchScoaVersionSage(),
               new UpdateSwitchScoaVersionDORDERA(),
               new UpdateSwitchScoaVersion(),
               new UpdateAutoCertainMapper(),
               new MasterQuery()


         };
        }

        /// <summary>
        /// Always true; no condition blocks these scripts.
        /// </summary>
        public override bool CanRunUpdateScripts() => true;

        public override string ApplicationVersion => "2.3.2.5";

        /// <summary>
        /// The database version this set of scripts belongs to.
        /// </summary>
        public override int DatabaseVersion => 55;
    }
}
