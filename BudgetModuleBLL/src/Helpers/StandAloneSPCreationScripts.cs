/*
 * Holds the T-SQL that creates the _as_AddUpdateGL_Simple stored procedure, and a method that
 * passes it to CheckandCreateDatabaseFunctions on the database of a core fetched from
 * ModelCoreProviderHelper. The procedure looks up the account type, existing account link and
 * level, and report category from the codes it receives. It then calls _bspAddUpdateGLAccount with
 * those values and fixed zero or empty values for the remaining arguments.
 */
using Lordenix.Helpers;
using System.Collections.Generic;

namespace BudgetModule.BLL.Helpers
{
    public static class StandAloneSPCreationScripts
    {
        public static void CreateStoredProcedures()
        {
            // Maps each procedure name to its creation script; the key matches the name in the
            // script's CREATE PROCEDURE.
            var spScripts = new Dictionary<string, string>
            {
                { "_as_AddUpdateGL_Simple",AddUpdateGlAccount },
            };
            // The core is fetched at call time from the static provider, since this static class
            // holds no core of its own.
            ModelCoreProviderHelper.CoreFetcher().Database.CheckandCreateDatabaseFunctions(spScripts);
        }





        #region Stand alone scripts


        #region Public

        public static string AddUpdateGlAccount =>
@"

SET ANSI_NULLS ON
GO
SET QUOTED_IDENTIFIER ON
GO
-- =============================================
-- Author:		John Sample
-- Create date: 07-12-2014
-- Description:	Simpler version to add or update GL accounts.
-- NOTE: NO SUB ACCOUNTS IMPLEMENTED YET!
-- =============================================
CREATE PROCEDURE _as_AddUpdateGL_Simple
	-- Add the parameters for the stored procedure here
	@GLCode varchar(50)
	, @GLDescription varchar(100)
	, @AccountTypeDesc varchar(100)
	, @RepCatCode varchar(50)
	, @iAllowPurchases bit
	, @iAllowSales bit

AS
BEGIN
	-- SET NOCOUNT ON added to prevent extra result sets from
	-- interfering with SELECT statements.
	SET NOCOUNT ON;
	--DECLARES:
	DECLARE @RC int
	DECLARE @GLAccountID int
	DECLARE @AccountLevel int
	DECLARE @AccountType int
	DECLARE @iReportCategoryID int

	--SETTING VARIABLES:
	SELECT @AccountType = (SELECT idGLAccountType FROM _etblGLAccountTypes WHERE cAccountTypeDescription = @AccountTypeDesc)
	SELECT @GLAccountID = COALESCE((SELECT AccountLink FROM Accounts WHERE Master_Sub_Account = @GLCode),0)
	SELECT @AccountLevel = COALESCE((SELECT AccountLevel FROM Accounts WHERE Master_Sub_Account = @GLCode),0)
	SELECT @iReportCategoryID = COALESCE((SELECT idReportCategory from _etblGLReportCategory WHERE cCode = @RepCatCode),0)
--ADD / UPDATE GL ACCOUNT:

EXECUTE @RC = [dbo].[_bspAddUpdateGLAccount] 
   @GLAccountID
  ,0 --@iBranchID
  ,@GLCode
  ,@AccountLevel
  ,@GLCode
  ,0 --@SubAccOfLink
  ,0 --@Dept
  ,0 --@Brch
  ,@AccountType
  ,1 --@AllowJr
  ,@GLDescription
  ,'' --@CaseAcc
  ,1 --@Active
  ,'' --@NextChequeNum
  ,@iReportCategoryID
  ,0 --@iGLSegment0ID
  ,0 --@iGLSegment1ID
  ,0 --@iGLSegment2ID
  ,0 --@iGLSegment3ID
  ,0 --@iGLSegment4ID
  ,0 --@iGLSegment5ID
  ,0 --@iGLSegment6ID
  ,0 --@iGLSegment7ID
  ,0 --@iGLSegment8ID
  ,0 --@iGLSegment9ID
  ,@GLDescription
  ,0 --@INVTaxTypeID
  ,0 --@CRNTaxTypeID
  ,0 --@GRVTaxTypeID
  ,0 --@RTSTaxTypeID
  ,@iAllowSales
  ,@iAllowPurchases
  ,0 --@OldSubAccOfLink
  ,0 --@MBReportingCategoryID
  ,0 --@MBCashFlowCategoryID
  ,0 --@MBIsAsset
  ,0 --@MBIsGrant
  ,0 --@MBAssetClassificationID
  ,0 --@MBAssetCategoryID
  ,0 --@MBAssetTypeID
  ,0 --@MBGrantLevel1TypeID
  ,0 --@MBGrantLevel2TypeID
  ,0 --@MBGrantLevel3TypeID
  ,0 --@IsBranchLoanAccount
  ,0 --@IsForBankCurAcc
  ,0 --@ForBankCurID
  ,0 --@ForeignPEXAccID
  ,0 --@ForeignLEXAccID
  ,0 --@RevalueWithSellingRate
  ,0 --@IncludeInPaymentsBasedTax
  ,'' --@BankName
  ,'' --@BankAccountName
  ,'' --@BankCode
  ,'' --@AccountNumber
  ,'' --@BranchName
  ,'' --@BranchNumber
  ,'' --@BankRefNumber

END";
        #endregion
       

        #endregion
    }
}
