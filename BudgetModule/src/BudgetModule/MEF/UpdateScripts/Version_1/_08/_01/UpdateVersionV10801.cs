/*
 * Marks the upgrade to application version 1.08.01 and database version 11. It registers no update
 * scripts; instead, CanRunUpdateScripts makes the only change itself, renaming budget types, and
 * then returns true.
 */
using static Lordenix.Helpers.ModelCoreProviderHelper;
using Lordenix.Helpers.Update.Abstracts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._01
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10801 : UpdateVersion
    {
        public UpdateVersionV10801()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<Lordenix.Helpers.Update.Interfaces.IUpdateScripts>
            {
               
            };
        }

        public override string ApplicationVersion
        {
            get
            {
                return "1.08.01";
            }
        }
        public override int DatabaseVersion => 11;

        public override bool CanRunUpdateScripts()
        {
            
            // Rows whose Name contains 'Origional' anywhere get the new name and description,
            // because the pattern has wildcards at both ends. A second run finds no such rows and
            // changes nothing.
            CoreFetcher.Invoke().Database.Run($@"UPDATE {new BudgetType().TableName}
			SET [Name] = 'Original Budget',
				[Description] = 'The original budget'
			WHERE[Name] like '%Origional%'
			");

            return true;
        }
    }
}
