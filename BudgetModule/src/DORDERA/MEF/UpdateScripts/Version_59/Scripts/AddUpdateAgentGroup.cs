/*
 * Supplies the SQL that creates the stored procedure _as_AddUpdateUserGroup. The procedure inserts
 * or updates a row of _rtblAgentgroups, matched by group name, and returns the group's id. The
 * drop, the session settings and the create are separated by GO. CreateDefaultSageGroup, with run
 * order 6, calls this procedure and keeps its return value, so this script has to run before it.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using System.Collections.Generic;


namespace DORDERA.MEF.UpdateScripts.Version_59.Scripts
{
    public class AddUpdateAgentGroup : IUpdateScripts, IBatchScript
    {
        /// <summary>
        /// Run order 4 puts the procedure in place before CreateDefaultSageGroup at order 6
        /// executes it.
        /// </summary>
        public int UpdateScriptRunOrder => 4;

        public string UpdateScriptName => "Add add/update agent group stored proc";

        /// <summary>
        /// Example: calling the procedure twice with the same name inserts on the first call and
        /// returns the new id, say 12. The second call updates that row and returns 12 again, so
        /// either way the caller gets one id.
        /// </summary>
        public string UpdateScriptQuery
        {
            get
            {
                // The old procedure is dropped first because CREATE PROCEDURE fails while one of
                // that name exists. ANSI_NULLS and QUOTED_IDENTIFIER are set before CREATE because
                // SQL Server stores both with the procedure. COALESCE turns a missing group name
                // into 0, and the scalar subquery expects at most one row per name. On 0, the row
                // is inserted with branch id and POS menu setup fixed at 0, and OUTPUT INSERTED
                // captures the new identity into @T for the return value. Otherwise every listed
                // field is overwritten and the existing id is returned.
                return
@"
-----------------------------------------------------------
----------DELETE PROCS IF EXIST:
-----------------------------------------------------------
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_AddUpdateUserGroup') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_AddUpdateUserGroup

-----------------------------------------------------------
----------START CREATING PROCS:
-----------------------------------------------------------
SET ANSI_NULLS ON
GO
SET QUOTED_IDENTIFIER ON
GO
CREATE Procedure [dbo].[_as_AddUpdateUserGroup]
@cGroupName varchar(30),            
@cDescription varchar(50),        
@cComments varchar(1024),
@bCanAssign bit,
@iAssignRule int,
@iAssignAgent   int,
@bUseDefaultTree   bit,
@bCBGrpAllVisible    bit,
@bCBGrpNoneVisible bit,
@bJRGrpAllVisible bit,
@bJRGrpNoneVisible bit,
@bCBGrpAgentVisible bit,
@bJRGrpAgentVisible bit,
@iPOAuthType int,
@iPOIncidentTypeID int,
@bPOExclusive bit,
@fPOLimit float,
@bPOUseDefaults bit
--@_rtblAgentGroups_iBranchID int,
--@idPOSMenuSetup int

AS
BEGIN


Declare @idAgentsGroups int
Select @idAgentsGroups = (Coalesce((Select IdAgentGroups from _rtblAgentgroups where cGroupName =@cGroupName),0))
    IF @idAgentsGroups = 0
        BEGIN                    
            Print 'Group doesnt exists so we create it'
            
        DECLARE @T TABLE (
          idAgentGroups  int )


        --BEGIN INSERT
        INSERT INTO [dbo]._rtblAgentgroups
        (
            cGroupName,            
            cDescription,        
            cComments,
            bCanAssign,
            iAssignRule,
            iAssignAgent,
            bUseDefaultTree,
            bCBGrpAllVisible,    
            bCBGrpNoneVisible,
            bJRGrpAllVisible,
            bJRGrpNoneVisible,
            bCBGrpAgentVisible,
            bJRGrpAgentVisible,
            iPOAuthType,
            iPOIncidentTypeID,
            bPOExclusive,
            fPOLimit,
            bPOUseDefaults,
            _rtblAgentGroups_iBranchID,
            idPOSMenuSetup
        )
        OUTPUT INSERTED.idAgentGroups INTO @T -- Out
        VALUES(
            @cGroupName,            
            @cDescription,        
            @cComments,
            @bCanAssign,
            @iAssignRule,
            @iAssignAgent,
            @bUseDefaultTree,
            @bCBGrpAllVisible,    
            @bCBGrpNoneVisible,
            @bJRGrpAllVisible,
            @bJRGrpNoneVisible,
            @bCBGrpAgentVisible,
            @bJRGrpAgentVisible,
            @iPOAuthType,
            @iPOIncidentTypeID,
            @bPOExclusive,
            @fPOLimit,
            @bPOUseDefaults,
            0, --@_rtblAgentGroups_iBranchID,
            0--@idPOSMenuSetup
        )
        --END INSERT
            return (Select idAgentGroups from @T)
        END   -- END Insert check 
    ELSE
        BEGIN
            Print 'Group already exists so we need to update it'            
            
            
            
            Update [dbo]._rtblAgentgroups
        
               Set 
                    cGroupName= @cGroupName,
                    cDescription= @cDescription,
                    cComments= @cComments,
                    bCanAssign= @bCanAssign,
                    iAssignRule= @iAssignRule,
                    iAssignAgent= @iAssignAgent,
                    bUseDefaultTree= @bUseDefaultTree,
                    bCBGrpAllVisible= @bCBGrpAllVisible,
                    bCBGrpNoneVisible= @bCBGrpNoneVisible,
                    bJRGrpAllVisible= @bJRGrpAllVisible,
                    bJRGrpNoneVisible= @bJRGrpNoneVisible,
                    bCBGrpAgentVisible= @bCBGrpAgentVisible,
                    bJRGrpAgentVisible= @bJRGrpAgentVisible,
                    iPOAuthType= @iPOAuthType,
                    iPOIncidentTypeID= @iPOIncidentTypeID,
                    bPOExclusive= @bPOExclusive,
                    fPOLimit= @fPOLimit,
                    bPOUseDefaults= @bPOUseDefaults--,
                    --_rtblAgentGroups_iBranchID= @_rtblAgentGroups_iBranchID,
                    --idPOSMenuSetup= @idPOSMenuSetup
                WHERE
                    IdAgentGroups = @idAgentsGroups
            
            return @idAgentsGroups
        END -- END Update check     
END";
            }
        }

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        /// <summary>
        /// GO is a client-side batch separator, not T-SQL, so this text has to be split into
        /// batches before it reaches the server.
        /// </summary>
        public bool IsBatchScript => true;
    }
}
