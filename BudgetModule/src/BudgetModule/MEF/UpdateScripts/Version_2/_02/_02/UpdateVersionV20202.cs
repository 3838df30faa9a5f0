/*
 * Declares the BudgetModule update for application version 2.02.02, tied to database version 32.
 * Its constructor loads five script objects into the inherited UpdateScripts list: a procedure
 * drop, two procedure creations and two account-type updates.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._02._02.Scripts;


namespace BudgetModule.MEF.UpdateScripts.Version_2._02._02
{
	[ExcludeFromCodeCoverage]
	public class UpdateVersionV20202 : BudgetModuleUpdateVersion
   {

      public UpdateVersionV20202()
      {
         InitUpdateScripts();
      }

      private void InitUpdateScripts()
      {
         UpdateScripts = new List<IUpdateScripts>
         {
            new DropStoredProcedure(),
            new CreateSwitchDorderaScoaVersionStoredProcedure(),
            new CreateUpdateAccountTypesStoredProcedure(),
            new UpdateSageAccountTypes(),
            new UpdateDorderaAccountTypes()
         };
      }


      public override string ApplicationVersion { get { return "2.02.02"; } }
      public override int DatabaseVersion { get { return 32; } }
      public override bool CanRunUpdateScripts()
      {
            
            // No precondition is checked, so this version's scripts are always eligible to run.
            return true;
      }
   }
}
