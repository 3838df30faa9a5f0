/*
 * Reports whether virements are allowed for an account type, using a per-type flag table.
 */
using Lordenix;
using System;
using System.Collections.Generic;

namespace BudgetModule.BLL.Helpers
{
    public class VirementsHelper
    {
        LordenixCore _core;
        public VirementsHelper(LordenixCore core)
        {
            _core = core;
        }

        public bool VirementsAllowedForAccountType(long accountTypeId)
        {
            // COALESCE maps a stored null flag to 0, so only a missing row gives a null result.
            var res = _core.Database.RunScalar<object>(@"select COALESCE(VirementsAllowed, 0) from
_as_DORDERA_AccountTypeVirementAllowed WHERE AccountType = @AccountType",new Dictionary<string, object>{ {"@AccountType", accountTypeId} });
            // An account type with no row is treated as not allowed.
            if (res == null)
            {
                return false;
            }
            return (bool)Convert.ChangeType(res, typeof(bool));
        }
    }
}
