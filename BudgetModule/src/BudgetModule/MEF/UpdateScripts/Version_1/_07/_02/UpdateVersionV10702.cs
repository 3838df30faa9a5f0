/*
 * Has no scripts for database version 8; its check copies the stored MunicipalDemarcationCode into
 * the MunicipalSettings model and saves it. CanRunUpdateScripts returns false and writes nothing
 * when the _as_DORDERA_MunicipalSettings table or its MunicipalDemarcationCode column is absent.
 * Otherwise it reads the code directly from the table, loads the model, overwrites the model's
 * code and saves.
 */
using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Lordenix.Helpers;

namespace BudgetModule.MEF.UpdateScripts.Version_1._07._02
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10702 : UpdateVersion
    {
        public UpdateVersionV10702()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>();
        }

        public override string ApplicationVersion => "1.07.02";

        public override int DatabaseVersion => 8;

        public override bool CanRunUpdateScripts()
        {
            // COUNT(*) on the table name returns 0 when the table is missing. Returning early here
            // keeps the later SELECT from failing on a missing table.
            int tableExists = ModelCoreProviderHelper.CoreFetcher().Database
                                                                       .RunScalar<int>(@"SELECT COUNT(*) 
				 FROM INFORMATION_SCHEMA.TABLES 
				 WHERE TABLE_NAME = '_as_DORDERA_MunicipalSettings'");
            if (tableExists == 0)
            {
                return false;
            }
            // A table without the column would make the direct SELECT below fail, so this case
            // also returns false.
            int existColumn = ModelCoreProviderHelper.CoreFetcher().Database
                                                                       .RunScalar<int>(@"SELECT COUNT(*) FROM sys.columns 
		  WHERE Name = N'MunicipalDemarcationCode'
		  AND Object_ID = Object_ID(N'_as_DORDERA_MunicipalSettings')");
            if (existColumn == 0)
            {
                return false;
            }

            // The raw value is read before Load so that Load cannot replace it. A NULL column
            // gives '' through COALESCE, and a null scalar result gives '' through ??.
            BLL.Models.MunicipalSettings setting = new();
            //The prefix old format was stored in here
            string municipalCode = ModelCoreProviderHelper.CoreFetcher().Database
                                                               .RunScalar(@"SELECT TOP 1 COALESCE(MunicipalDemarcationCode, '') AS MunicipalDemarcationCode FROM _as_DORDERA_MunicipalSettings")?.ToString() ?? string.Empty;
            setting.Load();
            // Assigning after Load makes the value read from the table win over whatever Load put
            // into this property.
            setting.MunicipalDemarcationCode = municipalCode;
            setting.Save();

            return true;
        }
    }
}
