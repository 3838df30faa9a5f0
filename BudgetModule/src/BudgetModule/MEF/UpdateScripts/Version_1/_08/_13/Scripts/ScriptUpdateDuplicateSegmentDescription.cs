/*
 * Renames segment descriptions that repeat within the same NodeGuid so each becomes distinct,
 * before the next script in order adds a unique constraint on that pair.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._13.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdateDuplicateSegmentDescription : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 2;

        public string UpdateScriptName => "Update all the duplicate segment descriptions with a suffix to make them unique";

        public string UpdateScriptQuery => @"DECLARE @PrevGUID varchar(100)
DECLARE @PrevDesc varchar(250)
DECLARE @ID bigint
DECLARE @GUID varchar(100)
DECLARE @Desc varchar(250)
DECLARE @count int
DECLARE @NewDesc varchar(250)

SELECT @PrevDesc = '', @PrevGUID = '', @count = 0;

DECLARE MyCursor CURSOR 
	FORWARD_ONLY
	FOR
	--cursor select query:
	SELECT 
	id, NodeGuid, Description
	FROM " + new SegmentModel().TableName + @"
	WHERE 
		(select count(*) from " + new SegmentModel().TableName + @" d WHERE d.NodeGuid = " + new SegmentModel().TableName + @".NodeGuid AND d.Description = " + new SegmentModel().TableName + @".Description) > 1
		ORDER BY  NodeGuid, Description

	OPEN MyCursor

	FETCH NEXT FROM MyCursor INTO @ID, @GUID, @Desc
				
	WHILE @@FETCH_STATUS = 0 
		BEGIN	
		IF @PrevGUID = @GUID AND @PrevDesc = @Desc
			BEGIN
				SELECT @count = @count + 1
			END
		ELSE
			BEGIN
				SELECT @count = 0
			END
		--and update desc in MBPM table:
		SELECT @NewDesc = @Desc + ' (' + CAST(@count+1 as varchar(250)) + ')'
		UPDATE _as_DORDERA_SegmentModel
			SET	Description = @NewDesc
			WHERE ID = @ID
		--and update Evo Segment table
		IF (SELECT SegmentId FROM " + new SegmentModel().TableName + @" WHERE ID = @ID) > 0
		BEGIN
			UPDATE _etblGLSegment 
				SET cDescription = @NewDesc
			WHERE idSegment = (SELECT SegmentId FROM " + new SegmentModel().TableName + @" WHERE ID = @ID);
		END
		--update previous description variables:
		SELECT @PrevDesc = @Desc, @PrevGUID = @GUID

		FETCH NEXT FROM MyCursor INTO  @ID, @GUID, @Desc
		END 
	CLOSE MyCursor
DEALLOCATE MyCursor";

        public Dictionary<string, object> Parameters => new Dictionary<string, object>() { };

    }
}
