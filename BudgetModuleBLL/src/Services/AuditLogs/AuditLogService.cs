/*
 * Reads audit data through the LordenixCore passed in. It lists the audit tables and compares one
 * audit entry column by column with the entry before it. It also fetches the current rows of an
 * audited table that have audit history. Table names from callers are bracket-quoted before they
 * are placed in the SQL.
 */
using Lordenix;
using BudgetModule.BLL.Models.AssetVerification;
using BudgetModule.BLL.Structs.AuditLogs;
using System;
using System.Collections.Generic;
using System.Data;

namespace BudgetModule.BLL.Services.AuditLogs
{
	public class AuditLogService
	{
		private readonly LordenixCore core;

		public AuditLogService(LordenixCore Core)
		{
			core = Core;
		}

		public DataTable GetAuditLogTables()
		{
			// Table names have the form "_as_DORDERA_<Item>_Audit": dropping the last 6 characters
			// removes "_Audit" and dropping the first 12 removes "_as_DORDERA_", so
			// "_as_DORDERA_Asset_Audit" gives ItemName "Asset" and AdataStoreName "adataAssetAudit".
			return core.Database.FillTable(@"
SELECT 
	RIGHT(LEFT(name, LEN(name) - 6), LEN(LEFT(name, LEN(name) - 6)) - 12) as ItemName, 
	CONCAT('adata', RIGHT(LEFT(name, LEN(name) - 6), LEN(LEFT(name, LEN(name) - 6)) - 12), 'Audit') as AdataStoreName, 
	name as TableName 
FROM sys.tables 
WHERE name like '_as_DORDERA%_Audit'");
		}

		public Lordenix.Models.ActionResult<System.Collections.Generic.IEnumerable<AuditItem>> GetAuditLogsDetails(long auditId, string tableName)
		{
			var quotedTableName = QuoteTableName(tableName);
			// Rows with the same item ID as the requested audit, dated no later than it, are taken
			// newest first. Row 0 is the entry at that date, and row 1, if present, is the one
			// before it.
			var dt = core.Database.FillTable(@"
SELECT TOP 2 a.*, u.username 
FROM " + quotedTableName + @" a
LEFT JOIN UM_User u
ON a.UserID = u.ID
WHERE a.ID IN (
	SELECT ID 
	FROM " + quotedTableName + @" 
	WHERE AuditID = @auditId  
) AND AuditChangedDate <= (select AuditChangedDate 
	FROM " + quotedTableName + @" 
	WHERE AuditID = @auditId)
ORDER BY AuditChangedDate desc", new Dictionary<string, object>
			{
				{"@auditId", auditId }
			});

			if (dt.Rows.Count == 0)
			{
				return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage<System.Collections.Generic.IEnumerable<AuditItem>>(null, "No audit found with id");
			}

			List<AuditItem> items = new List<AuditItem>();
			var refDr = dt.Rows[0]; //New
			DataRow cmpDr = null;   //Old
			if (dt.Rows.Count > 1)
			{
				cmpDr = dt.Rows[1];
			}

			foreach (DataColumn col in dt.Columns)
			{
				// An item's first audit has no older row and gets a null OldValue, while a NULL
				// column in an existing row comes back as DBNull.Value. Every column, username
				// included, becomes one AuditItem.
				var cmpVal = cmpDr == null ? null : cmpDr[col.Ordinal];
				var refVal = refDr[col.Ordinal];
				AuditItem item = new AuditItem
				{
					ItemName = col.ColumnName,
					OldValue = cmpVal,
					NewValue = refVal
				};
				items.Add(item);
			}

			return Lordenix.Models.ActionResultHelpers.ReturnValid<System.Collections.Generic.IEnumerable<AuditItem>>(items);
		}

		public DataTable GetItems(string auditTableName)
		{
			// The name must end in "_Audit": dropping six characters maps "X_Audit" to "X". A name
			// shorter than six characters makes Substring throw.
			var exactTableName = auditTableName.Substring(0, auditTableName.Length - 6);
			
			var sql = @"
SELECT *
FROM " + QuoteTableName(exactTableName) + @"
WHERE ID IN (
	SELECT DISTINCT ID
	FROM " + QuoteTableName(auditTableName) + @"
	WHERE ID <> 0
)";

			return core.Database.FillTable(sql);
		}

		private static string QuoteTableName(string name)
		{
			// Bracketing the name and doubling any ']' keeps it a single identifier: "a]b" becomes
			// "[a]]b]" and null becomes "[]".
			return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
		}
	}
}
