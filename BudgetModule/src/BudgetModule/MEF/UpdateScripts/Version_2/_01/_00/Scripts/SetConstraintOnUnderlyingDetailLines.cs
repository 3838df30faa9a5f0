/*
 * Despite its name, this script creates no constraint. It makes Description unique within each
 * BudgetLineId by appending a numbered suffix to every duplicated row.
 */
using System.Collections.Generic;
using System.Linq;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._01._00.Scripts {
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SetConstraintOnUnderlyingDetailLines : IUpdateScripts {
        public int UpdateScriptRunOrder {
            get {
                return 10;
            }
        }

        public string UpdateScriptName {
            get {
                return "Set a constraint on the underlying budget detailline table";
            }
        }

        /// <summary>
        /// The outer guard requires both columns. If no group has more than one row, MAX is 1; on
        /// an empty table it is NULL. In either case the comparison is not true and nothing
        /// changes. The cursor reads only rows in duplicate groups, sorted so that each group is
        /// contiguous. The counter restarts at 0 whenever BudgetLineId or Description changes.
        /// Every row in a group gets a suffix, the first one included. For example, three rows with
        /// BudgetLineId 5 and "Rent" become "Rent (1)", "Rent (2)" and "Rent (3)", while a unique
        /// "Rent" under BudgetLineId 6 is left alone.
        /// </summary>
        public string UpdateScriptQuery {
            get {
                return @"-- NOTE: this query does not yet create a unique constraint since we cannot create a unique constraint on the description column.
IF(
	EXISTS (
		SELECT*
		FROM   INFORMATION_SCHEMA.COLUMNS
		WHERE  TABLE_NAME = '_as_DORDERA_BudgetLineUnderlyingDetailLine'
		AND COLUMN_NAME = 'BudgetLineId'
	) AND EXISTS(
		SELECT*
		FROM   INFORMATION_SCHEMA.COLUMNS
		WHERE  TABLE_NAME = '_as_DORDERA_BudgetLineUnderlyingDetailLine'
		AND COLUMN_NAME = 'Description'
	)
)
BEGIN
	IF((SELECT MAX(Dupl) FROM (SELECT BudgetLineId, Description, Dupl = COUNT(*) FROM _as_DORDERA_BudgetLineUnderlyingDetailLine GROUP BY BudgetLineId, Description ) Duplicates) > 1 )
	BEGIN -- There are double description in the table, which we will update with a(x) suffix
	   DECLARE @PrevBudgetLineId bigint
		DECLARE @PrevDesc varchar(max)
		DECLARE @ID bigint
		DECLARE @BudgetLineId bigint
		DECLARE @Desc varchar(max)
		DECLARE @count int
		DECLARE @NewDesc varchar(max)

		SELECT @PrevDesc = '', @PrevBudgetLineId = 0, @count = 0;

		DECLARE MyCursor CURSOR
			FORWARD_ONLY
			FOR
			--cursor select query:
			SELECT
			id, BudgetLineId, Description
			FROM _as_DORDERA_BudgetLineUnderlyingDetailLine o
			WHERE
				(select count(*) from _as_DORDERA_BudgetLineUnderlyingDetailLine d2
				WHERE d2.BudgetLineId = o.BudgetLineId
				AND d2.Description = o.Description) > 1
				ORDER BY  BudgetLineId, Description

			OPEN MyCursor

			FETCH NEXT FROM MyCursor INTO @ID, @BudgetLineId, @Desc

			WHILE @@FETCH_STATUS = 0 
				BEGIN
				IF @PrevBudgetLineId = @BudgetLineId AND @PrevDesc = @Desc
					BEGIN
						SELECT @count = @count + 1
					END
				ELSE
					BEGIN
						SELECT @count = 0
					END
				--and update desc in MBPM table:
				SELECT @NewDesc = @Desc + ' (' + CAST(@count + 1 as varchar(max)) + ')'
				UPDATE _as_DORDERA_BudgetLineUnderlyingDetailLine
					SET Description = @NewDesc
					WHERE ID = @ID

				--update previous description variables:
				SELECT @PrevDesc = @Desc, @PrevBudgetLineId = @BudgetLineId

				FETCH NEXT FROM MyCursor INTO @ID, @BudgetLineId, @Desc
				END
			CLOSE MyCursor
		DEALLOCATE MyCursor
	END
END";
            }
        }

        /// <summary>
        /// The query is not parameterised, so this returns a new, empty dictionary.
        /// </summary>
        public Dictionary<string, object> Parameters {
            get {
                return new Dictionary<string, object>();
            }
        }
    }
}
