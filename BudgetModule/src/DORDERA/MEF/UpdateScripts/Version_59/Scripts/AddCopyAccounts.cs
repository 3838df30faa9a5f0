using System.Collections.Generic;
using System.Linq;
using Hangfire;

using Lordenix.Helpers.Update.Interfaces;


namespace DORDERA.MEF.UpdateScripts.Version_59.Scripts
{
	public class AddCopyAccounts : IUpdateScripts, BudgetModule.MEF.UpdateScripts.IBatchScript
	{
		public int UpdateScriptRunOrder => 10;

		public string UpdateScriptName => "Adds the copy accounts stored procedure";

		public string UpdateScriptQuery => @"
SET ANSI_NULLS ON

GO

SET QUOTED_IDENTIFIER ON

GO

-- Drop if exists already
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_CopyAccounts') AND type IN ( N'P', N'PC' ) ) 
	DROP PROCEDURE _as_CopyAccounts

GO

-- =============================================
-- Create date: 14/10/2017
-- Description: Copies all users from the UM_user table to the
-- _rtblAgents table.
-- =============================================
CREATE PROCEDURE _as_CopyAccounts
AS 

BEGIN

	DECLARE @id INT;

	-- Declare variables

	-- UM 
	-- username 64
	-- email 128

	-- agents
	-- username 50
	-- password 160
	-- email 60
	-- firstname 20
	-- lastname 30

	DECLARE @userName VARCHAR(64);
	DECLARE @email VARCHAR(128);
	DECLARE @hasEvoAccount BIT;

	-- Needs no cast
	DECLARE @password VARCHAR(160);

	-- Evolution values
	DECLARE @firstName VARCHAR(20);
	DECLARE @lastName VARCHAR(30);
	DECLARE @evoUserName VARCHAR(50);
	DECLARE @evoEmail VARCHAR(60);

	DECLARE userCursor CURSOR FAST_FORWARD
	FOR SELECT ID FROM UM_User

	OPEN userCursor
	FETCH NEXT FROM userCursor INTO @id

	WHILE @@FETCH_STATUS = 0
	BEGIN
		-- Clear the password so each user gets its own generated one
		SET @password = '';

		IF (@password = '' OR @password IS NULL)
		BEGIN
			SET @password = CONVERT(VARCHAR(160), REPLACE(NEWID(), '-', ''))
		END

		-- Set all user variables
		SELECT TOP 1
			@userName = COALESCE(DisplayName, Username),
			@email = Email,
			@hasEvoAccount = CASE 
				WHEN EvolutionUserId > 0 
				THEN 1
				ELSE 0
			END
		FROM UM_User
		WHERE ID = @id;

		PRINT 'Checking ' + @userName + '  ID: ' + CONVERT(VARCHAR(10), @id);
		PRINT 'test';
		PRINT CONVERT(VARCHAR(1), @hasEvoAccount);

		-- Cast values
		SET @firstName = CONCAT('f', LEFT(@userName, 19));
		SET @lastName = CONCAT('l', LEFT(@userName, 29));
		SET @evoEmail = LEFT(@email, 60);
		SET @evoUserName = LEFT((SELECT Username FROM UM_User WHERE ID = @id), 50);
	

		IF @hasEvoAccount = 0 AND @password <> ''
		BEGIN 
			PRINT 'No evo account linked'
			

			-- Get default agent group id
			DECLARE @groupId AS BIGINT;
			SELECT @groupId = COALESCE((SELECT TOP 1 AG.idAgentGroups FROM _rtblAgentGroups AG WHERE AG.cGroupName = 'DO NOT EDIT - SYNC GROUP'), 0);
			
			IF @groupId <> 0 
			BEGIN

				IF NOT EXISTS (SELECT idAgents FROM _rtblAgents WHERE cAgentName = @evoUserName)
				BEGIN
					PRINT 'No evo account found, creating...'
					-- Add sage user
					EXEC _as_AddUpdateAgent_Simple @evoUserName, @firstName, @lastName, @evoEmail, @password;

					-- Reset password
					SET @password = '';
				END

				-- Get the evo id of the added user
				DECLARE @evoId BIGINT = (SELECT idAgents FROM _rtblAgents WHERE cAgentName = @evoUserName);

				PRINT 'Evo id  ' + CONVERT(VARCHAR(10), @evoId)

					-- Add evo user to default group
					EXEC _rspAddAgentGroupMember @groupId, @evoId

				-- Update user table
				UPDATE UM_User 
				SET EvolutionUserId = @evoId
				WHERE ID = @id;
			
			END 
			ELSE 
			BEGIN
				PRINT 'Sync group not found'
			END
		END

		-- Move to the next user
		FETCH NEXT FROM userCursor INTO @id
	END

	CLOSE userCursor
	DEALLOCATE userCursor

END";

		public Dictionary<string, object> Parameters => new Dictionary<string, object>();

		public bool IsBatchScript => true;

		
	}
}
