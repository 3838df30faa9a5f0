/*
 * Caches the segment setup query in a static DataTable that is filled on first use and kept until
 * it is reset or replaced.
 */
using Lordenix;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models.Budgeting;
using System.Data;

namespace BudgetModule.BLL.Helpers
{
	public static class SegmentSetupTableHelper
	{
		/// <summary>
		/// Shared by every caller, so the first caller's core decides which database fills it.
		/// </summary>
		static DataTable segmentSetupTable;

		public static DataTable GetSegmentSetupTable(LordenixCore core)
		{
			if (segmentSetupTable == null)
			{
				// Left joins keep setup rows that lack a tree name or an entry in
				// _etblGLSegmentSetup, leaving those columns null.
				segmentSetupTable = core.Database.FillTable(
					@"SELECT SE.ID, t.Name, ss.bForceValue
						FROM " + new SegmentSetupExtension(core).TableName + @" se 
						left join " + new MscoaTreeviewValues(core).TableName + @" t on se.TreeviewSegmentValueId = t.ID
						left join _etblGLSegmentSetup ss on ss.idSegmentNo = se.ID");
			}

			return segmentSetupTable;
		}

		public static void SetSegmentSetupTable(DataTable value)
		{
			segmentSetupTable = value;
		}

		/// <summary>
		/// Clearing the cache makes the next GetSegmentSetupTable call query again.
		/// </summary>
		public static void ResetSegmentSetupTable()
		{
			SetSegmentSetupTable(null);
		}

		public static bool CheckIfSegmentIsItem(LordenixCore core, long segmentSetupId)
		{
			// An ID with no row in the table throws at [0].
			return GetSegmentSetupTable(core).Select($"ID = {segmentSetupId}")[0].FieldOrDefault<string>("Name") == "Item";
		}

		public static bool CheckIfSegmentIsMandatory(LordenixCore core, int segmentNumber)
		{
			// Only 0 to 6 pass; e.g. 7 throws before the table is read.
			if(segmentNumber < 0 || segmentNumber > 6)
			{
				throw new System.ArgumentOutOfRangeException("segmentNumber", segmentNumber, "Valid segment numbers are 0 up to and including 6");
			}
			return GetSegmentSetupTable(core).Select($"ID = {segmentNumber}")[0].FieldOrDefault<bool>("bForceValue");
		}
	}
}
