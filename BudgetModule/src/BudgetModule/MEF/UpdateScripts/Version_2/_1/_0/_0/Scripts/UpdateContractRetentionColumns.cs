/*
 * Changes the supplier, account, write-off and customer ID columns on the contract, cession,
 * retention and arrangement tables to int, and changes ContractTransactionLink.TransactionId to
 * bigint.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._0._0.Scripts
{
    [ExcludeFromCodeCoverage]
    public class UpdateContractRetentionColumns : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get { return 4; }
        }

        public string UpdateScriptName
        {
            get { return @"Set the C&R columns to int type"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // None of these statements is guarded, so each ALTER runs on every execution and
                // fails if a table or column is missing or if an existing value cannot convert to
                // the new type.
                return @"ALTER TABLE _as_DORDERA_Contract ALTER COLUMN SupplierId int
ALTER TABLE _as_DORDERA_CessionTransaction ALTER COLUMN SupplierId int

ALTER TABLE _as_DORDERA_Retention ALTER COLUMN AccountNumber int
ALTER TABLE _as_DORDERA_ContractTransactionLink ALTER COLUMN TransactionId bigint

ALTER TABLE _as_DORDERA_Retention ALTER COLUMN WriteOffAccount INT

ALTER TABLE _as_AM_Arrangement ALTER COLUMN CustomerId int";
            }
        }
        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
