/*
 * Supplies the SQL that creates the stored procedure _as_AddUpdateAgent_Simple. It takes an agent
 * name, first name, last name, email and password and forwards them to _AS_AddUpdateAgent with
 * every other argument fixed. A caller supplies just these five values instead of the long
 * parameter list. The text is split into batches by GO.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using System.Collections.Generic;


namespace DORDERA.MEF.UpdateScripts.Version_59.Scripts
{
    public class AddUpdateAgentSimple : IUpdateScripts, IBatchScript
    {
        /// <summary>
        /// Run order 3 places this before AddUpdateAgentGroup at 4. Neither procedure calls the
        /// other.
        /// </summary>
        public int UpdateScriptRunOrder => 3;

        public string UpdateScriptName => "Add add/update agent simple stored proc";

        public string UpdateScriptQuery
        {
            get
            {
                // The SET options come before CREATE because SQL Server stores ANSI_NULLS and
                // QUOTED_IDENTIFIER with the procedure. The drop precedes CREATE so a rerun
                // replaces the old body. The display name is the first name, a space and the last
                // name, so 'Sample' and 'User' give 'Sample User'. Two varchar(50) values plus the
                // space fit in varchar(200). If either name is NULL, the default
                // CONCAT_NULL_YIELDS_NULL setting makes the display name NULL. The password change
                // date is the current time cast to smalldatetime, which rounds it to the minute.
                return
@"
 --EXEC _as_AddUpdateAgent_Simple 'SampleU', 'Sample', 'User', 'sample.user@mail.example', '<encrypted-password>';

 --EXEC _as_AddUpdateAgent_Simple 'Demo Person', 'Demo', 'Person', 'demo.person@client.example', '<encrypted-password>';

SET ANSI_NULLS ON

GO

SET QUOTED_IDENTIFIER ON

GO

-----------------------------------------------------------
----------DELETE PROCS IF EXIST:
-----------------------------------------------------------
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_AddUpdateAgent_Simple') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_AddUpdateAgent_Simple

GO

-- =============================================
-- Author:		Lordenix BV, Sample Developer
-- Create date: 02/10/2017
-- Description:	
-- =============================================
CREATE PROCEDURE _as_AddUpdateAgent_Simple
	-- Add the parameters for the stored procedure here
	 @AgentName as varchar(50)
	,@FirstName as varchar(50)
	,@LastName as varchar(50)
	,@Email as varchar(50)
	,@EncryptedPW as varchar(200)
AS
BEGIN
	--Usage: EXEC _as_AddUpdateAgent_Simple 'SampleU', 'Sample', 'User', 'sample.user@mail.example', '';
	--Note, enter the encrypted PW here. Also works if left empty.
	--

    -- SET NOCOUNT ON added to prevent extra result sets from
    -- interfering with SELECT statements.
    SET NOCOUNT ON;

    -- Insert statements for procedure here
	--select * from _rtblAgents
	DECLARE @FullName varchar(200), @dLastChange smalldatetime
	SELECT @FullName = @FirstName + ' ' + @LastName
	SELECT @dLastChange = cast (getdate() as smalldatetime)

	--Add update agent:
	EXEC _AS_AddUpdateAgent
		@bSysAccount = 0,
		@cAgentName = @AgentName,
		@cPassword = @EncryptedPW,
		@cFirstName = @FirstName,
		@cInitials = '',
		@cLastName = @LastName,
		@cTitle = '',
		@cDisplayName = @FullName,
		@cDescription ='',
		@cTelWork = '',
		@cTelFax = '',
		@cTelMobile = '',
		@cTelHome = '',
		@cEmail = @Email,
		@cWebPage = '',
		@cComments = '',
		@cAddressStreet = '',
		@cAddressPOBox = '',
		@cAddressCity = '',
		@cAddressState = '',
		@cAddressZip = '',
		@cAddressCountry = '',
		@bCanAssign = 1,
		@bPwdCanChange =1,
		@bPwdMustChange = 0,
		@bPwdChangeEvery = 0,
		@iPwdChangeDays = 0,
		@dPwdLastChange = @dLastChange,
		@cPwdRemind = '',
		@bAgentOutOffice = 0,
		@bExitWarning = 1,
		@bCanSetOutOfOffice = 1,
		@bKnowledgeBaseWarning = 1,
		@bNewIncidentNotification = 0,
		@bUseDefaultTree = 1,
		@bAutoSpellCheck = 1,
		@iDefIncidentTypeGroupID = 0,
		@iDefTillId = 0,
		@iDefCashAccount = 0,
		@iDefWhseId = 0,
		@iNotifyEscalateMinutes = -1,
		@iNotifyDueMinutes = -1,
		@bForceThisWarehouse = 0,
		@bAgentActive = 1,
		@bCBAgNoneVisible = 0,
		@bCBAgAllVisible = 1,
		@bJRAgNoneVisible = 0,
		@bJRAgAllVisible = 1,
		@bCBUseGrpDefaults = 0,
		@bJRUseGrpDefaults = 0,
		@bCBAgOwnVisible = 1,
		@bJRAgOwnVisible = 1,
		@iPOAuthType = 0,
		@iPOIncidentTypeID = 0,
		@bPOExclusive = 1,
		@fPOLimit = 0,
		@bPOUseGrpDefaults = 1,
		@cAccessPurchaseWhIDLst = '',
		@cAccessSalesWhIDLst = '',
		@cAccessOtherTxWhIDList = '',
		@cAccessPurchaseWhChkLstInd = '2',
		@cAccessSalesWhChkLstInd = '2',
		@cAccessOtherTxWhChkLstInd = '2',
		@iDefProjectID = 0,
		@cAccessProjectIDLst = '',
		@cAccessProjectChkLstInd = '2',
		@iDefRepID = 0,
		@cAccessRepIDLst = '',
		@cAccessRepChkLstInd = '2',
		@Max_LDisc = 100,
		@Max_Disc = 100,
		@cOperatorCode = NULL,
		@cOperatorPassword = NULL,
		@cOperatorNewPassword = NULL,
		@cAccessBranchIDLst = NULL,
		@cAccessBranchChkLstInd = NULL,
		@iDocketInputMode = 0,
		@cOperatorCodePOS = NULL,
		@cOperatorPasswordPOS = '',
		@cOperatorNewPasswordPOS = '',
		@bCanChangeSessionDate = 1,
		@bQuoteAir = 0,
		@cEFTOperatorCode  = NULL,
		@bSupervisorAgent = 0,
		@fDefMax_LDisc  = NULL,
		@fDefMax_Disc  = NULL,
		@bLockedOut = 0,
		@cAccessARGroupIDLst = '',
		@cAccessARGroupChkLstInd = '2',
		@bIncludeARNoGroups = 1,
		@bApplyARGroupsToEnqRep = 0,
		@cAccessAPGroupIDLst = '',
		@cAccessAPGroupChkLstInd = '2',
		@bIncludeAPNoGroups = 1,
		@bApplyAPGroupsToEnqRep = 0,
		@vbBiometric = NULL,
		@bApplyAccessRepsToReports = 0,
		@bApplyAccessProjectsToReports = 0,
		@idPOSMenuSetup = 0,
		@bAgentIsBuyer = 0,
		@bUseBiometric = 0,
		@FiscalPrinterId = 0,
		@FiscalDeviceId = 0;


END ";
            }
        }

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        /// <summary>
        /// Reported as a batch script because the text uses GO, which is not T-SQL and has to be
        /// split out before the batches reach the server.
        /// </summary>
        public bool IsBatchScript => true;
    }
}
