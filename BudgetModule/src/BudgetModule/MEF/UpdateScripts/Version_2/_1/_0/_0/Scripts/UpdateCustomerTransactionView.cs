/*
 * Redefines the _as_EVO_CustomerTransaction view over PostAR when that view already exists, and
 * does nothing otherwise. The view passes PostAR columns through, renames AccountLink to ClientId,
 * and adds a signed Amount and a ContraAccountID taken from PostGL.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._0._0.Scripts
{
    [ExcludeFromCodeCoverage]
    public class UpdateCustomerTransactionView : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get { return 3; }
        }

        public string UpdateScriptName
        {
            get { return "Updates the Evolutions customer transaction view"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // ALTER VIEW is wrapped in EXEC because SQL Server requires it to be alone in its
                // batch, which the IF wrapper would break, so any single quote added to the view
                // text must be doubled. Amount is Debit minus Credit: Debit 100 with Credit 0
                // gives 100, and Debit 0 with Credit 40 gives -40.
                return @"IF EXISTS (
	SELECT *
	FROM INFORMATION_SCHEMA.VIEWS
	WHERE TABLE_NAME = '_as_EVO_CustomerTransaction'
)
BEGIN
	EXEC ('ALTER VIEW _as_EVO_CustomerTransaction AS
				SELECT [AutoIdx]
			  ,[TxDate]
			  ,[Id]
			  ,[AccountLink] AS ClientId
			  ,[TrCodeID]
			  ,(Debit - Credit) AS Amount,
				(SELECT TOP 1 AccountLink AccountLink FROM PostGL GL
					WHERE GL.cAuditNumber = AR.cAuditNumber AND((AR.Debit = 0 AND AR.Credit = 0) OR(AR.Credit = 0 AND GL.Debit = 0))) 
				AS ContraAccountID
			  ,[Debit]
			  ,[Credit]
			  ,[iCurrencyID]
			  ,[fExchangeRate]
			  ,[fForeignDebit]
			  ,[fForeignCredit]
			  ,[Description]
			  ,[TaxTypeID]
			  ,[Reference]
			  ,[Order_No]
			  ,[ExtOrderNum]
			  ,[cAuditNumber]
			  ,[Tax_Amount]
			  ,[fForeignTax]
			  ,[Project]
			  ,[Outstanding]
			  ,[fForeignOutstanding]
			  ,[cAllocs]
			  ,[InvNumKey]
			  ,[RepID]
			  ,[LinkAccCode]
			  ,[TillID]
			  ,[CRCCheck]
			  ,[DTStamp]
			  ,[UserName]
			  ,[iTaxPeriodID]
			  ,[cReference2]
			  ,[fJCRepCost]
			  ,[iAge]
			  ,[dDateAged]
			  ,[iPostSettlementTermsID]
			  ,[PostAR_iBranchID]
			  ,[PostAR_dCreatedDate]
			  ,[PostAR_dModifiedDate]
			  ,[PostAR_iCreatedBranchID]
			  ,[PostAR_iModifiedBranchID]
			  ,[PostAR_iCreatedAgentID]
			  ,[PostAR_iModifiedAgentID]
			  ,[iTxBranchID]
			  ,[PostAR_iChangeSetID]
			  ,[iMBPropertyID]
			  ,[iMBPortionID]
			  ,[iMBServiceID]
			  ,[iMBMeterID]
			  ,[iMBPropertyPortionServiceID]
			  ,[bPBTPaid]
			  ,[iGLTaxAccountID]
		  FROM [dbo].[PostAR] AR')
END";
            }
        }
        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
