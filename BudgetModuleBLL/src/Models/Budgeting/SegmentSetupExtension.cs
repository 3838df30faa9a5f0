/*
 * Extends each segment row in _etblGLSegmentSetup with virement settings that are kept in this
 * model's own table. In that table the row ID is the segment number. Load reads the extension
 * through the base class and then copies four fields from the master row. Save writes only the
 * extension columns, inserting or updating as needed. GetTable joins the master rows, the
 * extension rows and the tree view value name for each in-use segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.DatabaseCreation;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using System.Data;

namespace BudgetModule.BLL.Models.Budgeting
{
	[Audit]
	public class SegmentSetupExtension : DataAwareObject
	{
		public SegmentSetupExtension() : base(ModelCoreProviderHelper.CoreFetcher()) { }
		public SegmentSetupExtension(LordenixCore core) : base(core) { }

		public long TreeviewSegmentValueId { get; set; }
		public bool IsManditoryInVirements { get; set; }
		public bool IsVisibleAsFilterInVirements { get; set; }
		public int FilterOnSegmentLevel { get; set; }

		/// <summary>
		/// These four values come from the master row. Save never writes them back.
		/// </summary>
		[IgnoreProperty]
		public int idSegmentNo { get; set; }
		[IgnoreProperty]
		public bool bForceValue { get; set; }
		[IgnoreProperty]
		public string cSegmentLabel { get; set; }
		[IgnoreProperty]
		public bool bInUse { get; set; }

		public override void Save(bool saveLinkedData)
		{
			// Inserts, setting both dates, when no row with this ID exists; otherwise it updates
			// in place. The key comes from idSegmentNo, so that value must be set first, for
			// example by Load; otherwise the row is written under ID 0.
			var stm = @"
		if (select COUNT(*) from " + tableName + @" where ID = @ID) = 0
		BEGIN

		insert into " + tableName + @"
		(ID, LastUpdateDate, CreationDate, TreeviewSegmentValueId, IsManditoryInVirements, IsVisibleAsFilterInVirements, FilterOnSegmentLevel)
		VALUES
		(@ID, GetDate(), GetDate(), @TreeviewSegmentValueId, @IsManditoryInVirements, @IsVisibleAsFilterInVirements, @FilterOnSegmentLevel)
		END ELSE BEGIN
		update " + tableName + @"
		set LastUpdateDate = GetDate(), TreeviewSegmentValueId = @TreeviewSegmentValueId, IsManditoryInVirements = @IsManditoryInVirements,
		IsVisibleAsFilterInVirements = @IsVisibleAsFilterInVirements, FilterOnSegmentLevel = @FilterOnSegmentLevel
		WHERE ID = @ID
		END";

			var ps = new Dictionary<string, object>
			{
				{ "@ID", idSegmentNo },
				{ "@TreeviewSegmentValueId", TreeviewSegmentValueId },
				{ "@IsManditoryInVirements", IsManditoryInVirements },
				{ "@IsVisibleAsFilterInVirements", IsVisibleAsFilterInVirements },
				{ "@FilterOnSegmentLevel", FilterOnSegmentLevel }
			};

			core.Database.Run(stm, ps);
		}

		/// <summary>
		/// ID is switched off as auto-increment and primary key because its value is supplied as
		/// the segment number rather than generated.
		/// </summary>
		public override TableMapper GetTableMapping()
		{
			var tableMapper = base.GetTableMapping();
			ColumnMapper col = tableMapper.Columns.Single(c => c.Name == "ID");
			col.Rules.AutoIncrement = false;
			col.Rules.PrimaryKey = false;
			return tableMapper;
		}

		public override void Load(long id)
		{
			try
			{
				base.Load(id);
			}
			catch (Exception ex)
			{
				throw new Exceptions.BudgetModuleException($"Error loading segment setup extension with id: {id}.", ex);
			}

			internalID = id;
			var selectStm = $"select * from _etblGLSegmentSetup where idSegmentNo = {id}";

			var fullDt = core.Database.FillTable(selectStm);
			if (fullDt.Rows.Count == 0) // not db level error - record non-existent error
			{
				throw new Exceptions.BudgetModuleException($"No master record (evo) found for segmentNo {id}");
			}
			// Only the first matching master row is used.
			var row = fullDt.Rows[0];
			this.idSegmentNo = row.FieldOrDefault<int>("idSegmentNo");
			this.bForceValue = row.FieldOrDefault<bool>("bForceValue");
			this.cSegmentLabel = row.FieldOrDefault<string>("cSegmentLabel");
			this.bInUse = row.FieldOrDefault<bool>("bInUse");
		}

		public override DataTable GetTable()
		{
			// The LEFT JOINs keep segments that have no extension row yet; for those, the
			// extension and Name columns come back null.
			return core.Database.FillTable($@"select s.*, se.*, sv.Name from _etblGLSegmentSetup s 
		LEFT JOiN {this.tableName} se on s.idSegmentNo = se.ID
		LEFT JOIN {new MscoaTreeviewValues().TableName} sv on se.TreeviewSegmentValueId = sv.ID
		WHERE s.bInUse = 1");
		}
	}
}
