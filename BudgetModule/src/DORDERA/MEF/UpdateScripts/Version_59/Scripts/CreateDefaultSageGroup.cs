using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using System.Collections.Generic;


namespace DORDERA.MEF.UpdateScripts.Version_59.Scripts
{
    public class CreateDefaultSageGroup : IUpdateScripts, IBatchScript
    {
        public int UpdateScriptRunOrder => 6;

        public string UpdateScriptName => "Adds the default sage group for copying agents";

        public string UpdateScriptQuery
        {
            get
            {
                return
@"
DECLARE @RC int

-- Create group
EXECUTE @RC = [dbo].[_as_AddUpdateUserGroup] 
   'DO NOT EDIT - SYNC GROUP'
  ,'Group for syncing with DORDERA - has no permisssions'
  ,''
  ,0
  ,0
  ,0
  ,0
  ,0
  ,0
  ,0
  ,0
  ,1
  ,1
  ,0
  ,0
  ,1
  ,0
  ,0

-- Create negative permissions, 
-- no permissions means inherited so might give too many permissions.
INSERT INTO [dbo].[_btblAgentSystemFunctions]
    ([iAgentID]
    ,[cAgentType]
    ,[iSystemFunctionID]
    ,[iReadAccess]
    ,[iEditAccess]
    ,[iAddAccess]
    ,[iDeleteAccess]
    ,[iRuleAccess]
    ,[_btblAgentSystemFunctions_dModifiedDate]
    ,[_btblAgentSystemFunctions_iModifiedBranchID]
    ,[_btblAgentSystemFunctions_iChangeSetID])
SELECT 
	@RC, 
	'G', 
	idSystemFunction,
	-1,
	-1,
	-1,
	-1,
	-1,
	GETDATE(),
	0,
	1
FROM _btblSystemFunction
WHERE NOT EXISTS (SELECT * FROM _btblAgentSystemFunctions where iAgentID = @RC AND iSystemFunctionID = idSystemFunction)


-- Add needed system tree items,
-- else error will occur when logging in with this group.
INSERT INTO [dbo].[_btblAgentSystemTree]
    ([iAgentID]
    ,[cAgentType]
    ,[iSystemTreeID]
    ,[iParentAgentSystemTreeID]
    ,[iOrder]
    ,[cDescription]
    ,[cToolbar]
    ,[cMenu]
    ,[cMenuName]
    ,[bMenuSub]
    ,[_btblAgentSystemTree_dCreatedDate]
    ,[_btblAgentSystemTree_dModifiedDate]
    ,[_btblAgentSystemTree_iCreatedBranchID]
    ,[_btblAgentSystemTree_iModifiedBranchID]
    ,[_btblAgentSystemTree_iCreatedAgentID]
    ,[_btblAgentSystemTree_iModifiedAgentID]
    ,[_btblAgentSystemTree_iChangeSetID])
SELECT 
	@RC
    ,'G'
    ,idSystemTree
    ,0
    ,iOrder
    ,REPLACE(cDescription, '%APPNAME%', CASE WHEN LEFT(sysInfo.cValue, CHARINDEX('.', cValue) - 1)  = 7 THEN 'Sage Evolution' ELSE 'Sage 200 200' END)
    ,cToolbar
    ,cMenu
    ,cMenuName
    ,bMenuSub
    ,GETDATE()
	,GETDATE()
    ,0
    ,0
    ,1
    ,1
    ,1
FROM _btblSystemTree
LEFT JOIN _etblSystem sysInfo
	ON cIdentity = 'Ver_App'
WHERE idSystemTree IN (1001, 1002, 40000)
AND NOT EXISTS (SELECT * FROM _btblAgentSystemTree WHERE iSystemTreeID = idSystemTree AND iAgentID = @RC)";

            }
        }

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        public bool IsBatchScript => true;
    }
}
