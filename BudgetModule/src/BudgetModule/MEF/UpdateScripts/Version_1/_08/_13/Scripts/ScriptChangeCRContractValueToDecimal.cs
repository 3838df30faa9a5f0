/*
 * Changes ContractValue to BIGINT on both _as_DORDERA_Contract and its _Audit table in one query,
 * so the live and audit columns keep the same type. It runs eighth among the 1.08.13 scripts and
 * takes no parameters.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._13.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptChangeCRContractValueToDecimal: IUpdateScripts
    {
        public int UpdateScriptRunOrder => 8;

        public string UpdateScriptName => "Update the contract value type to decimal / bigint";

        public string UpdateScriptQuery => @"ALTER TABLE _as_DORDERA_Contract
ALTER COLUMN ContractValue BIGINT

ALTER TABLE _as_DORDERA_Contract_Audit
ALTER COLUMN ContractValue BIGINT";
        public Dictionary<string, object> Parameters => new Dictionary<string, object>() { };
    }
}
