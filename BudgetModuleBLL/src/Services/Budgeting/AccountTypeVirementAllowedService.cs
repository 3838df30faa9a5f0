/*
 * Serves AccountTypeVirementAllowed records through the generic BaseController and adds a readable
 * account type name to each. SetupInitialData seeds one row per account type. Both Get overrides
 * call the base Get, stop on an invalid result, then look up names in _as_DORDERA_FullAccountType
 * by each record's AccountType ID.
 */
using System.Collections.Generic;
using System.Linq;
using Lordenix;
using ElriDex.Models;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class AccountTypeVirementAllowedService : BaseController<AccountTypeVirementAllowed>
    {
        public AccountTypeVirementAllowedService(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// Load up initial data for Account Types and Virements Allowed
        /// </summary>
        public void SetupInitialData()
        {
            // Seeds only when the virement table is empty and the account type table exists,
            // giving every account type ID VirementsAllowed = 1. The AS alias has no effect,
            // because INSERT maps columns by position. If the account type table does not exist
            // yet, nothing is inserted and a later call can still seed.
            Core.Database.Run(
                $@"IF NOT EXISTS (SELECT * FROM {new AccountTypeVirementAllowed(Core).TableName})
	BEGIN
		IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'_as_DORDERA_FullAccountType')
		BEGIN
			INSERT INTO {new AccountTypeVirementAllowed(Core).TableName}
			( CreationDate, LastUpdateDate, AccountType, VirementsAllowed )
			SELECT GETDATE()
				, GETDATE()
				, ID 
				, 1 AS VirementAllowed
			FROM _as_DORDERA_FullAccountType
		END
	END");
        }

        public override ActionResult<IEnumerable<AccountTypeVirementAllowed>> Get()
        {
            var superCall = base.Get();
            if (!superCall.Valid)
                return superCall;

            //Get the names of account types & set them for each AccountTypeVirementAllowed object
            var accountTypes = new List<AccountType>();

            foreach (System.Data.DataRow row in Core.Database.FillTable($@"SELECT ID, FullATNameWithNumbers AS Name FROM _as_DORDERA_FullAccountType").Rows)
            {
                var at = new AccountType
                {
                    ID = long.Parse(row["ID"].ToString()),
                    Name = row["Name"].ToString()
                };

                accountTypes.Add(at);
            }

            foreach (var avm in superCall.Data)
            {
                // AccountType is a struct, so an ID with no matching row yields a default value
                // and the name becomes null instead of throwing.
                var accountType = accountTypes.FirstOrDefault(acc => acc.ID == avm.AccountType);

                avm.AccountTypeName = accountType.Name;
            }

            return superCall;
        }

        public override ActionResult<AccountTypeVirementAllowed> Get(long id)
        {
            var superCall = base.Get(id);

            if (!superCall.Valid)
                return superCall;

            superCall.Data.AccountTypeName = Core.Database.RunScalar<string>($@"SELECT COALESCE(FullATNameWithNumbers,'') FROM _as_DORDERA_FullAccountType WHERE ID = @ID",
                new Dictionary<string, object> { { "ID", superCall.Data.AccountType } });

            return superCall;
        }
    }

    struct AccountType
    {
        public long ID { get; set; }
        public string Name { get; set; }
    }
}
