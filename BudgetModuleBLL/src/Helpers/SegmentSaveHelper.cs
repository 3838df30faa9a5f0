/*
 * Saves a segment or returns the ID of a matching stored one, running every call under one static
 * lock so that saves within the process happen one at a time. It looks for an existing row by Code
 * and version, and then, for breakdowns, by node, description and version. Only when both lookups
 * miss does it check breakdown description uniqueness and upsert.
 */
using System;
using System.Linq;
using Lordenix;
using ElriDex.Models.Exceptions;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Helpers
{
	public static class SegmentSaveHelper
	{
		static readonly object segmentSaveLock = new object();

		public static long SaveSegmentOrRetrieveId(LordenixCore core, SegmentModel segment, int scoaVersion)
		{
			lock (segmentSaveLock)
			{
				if (segment == null || string.IsNullOrWhiteSpace(segment.Code))
				{
					return 0;
				}

				if (segment.Code != null)
				{
					// Segments numbered below 6 are matched in the caller's version; all others
					// use version 1, e.g. SegmentNumber 7 with scoaVersion 4 is looked up under 1.
					var segmentInDatabase = new SegmentModel(core).GetList<SegmentModel>(new System.Collections.Generic.Dictionary<string, object> {
						{ "Code", segment.Code },
						{ "SCOAVersion", segment.SegmentNumber < 6 ? scoaVersion : 1 }
					}).FirstOrDefault();

					if (segmentInDatabase != null)
						return segmentInDatabase.ID;
				}


				// When BreakDownSegmentParentGuid is not Guid.Empty, a row with the same NodeGuid
				// and Description also counts as existing.
				if (segment.BreakDownSegmentParentGuid != Guid.Empty)
				{
					var existing = (from s in new SegmentModel(core).GetList<SegmentModel>(new System.Collections.Generic.Dictionary<string, object> {
						{ "NodeGuid", segment.NodeGuid },
						{ "Description", segment.Description },
						{ "SCOAVersion", segment.SegmentNumber < 6 ? scoaVersion : 1 }
					}) select s).FirstOrDefault();

					if (existing != null)
						return existing.ID;
				}
				
				// The version is written onto the segment before the uniqueness check and the
				// upserts, so the saved rows carry it.
				segment.SCOAVersion = segment.SegmentNumber < 6 ? scoaVersion : 1;

				if (!new SegmentHelper(core).BreakdownDescriptionIsUnique(segment))
				{
					throw new ValidationException("The description of this breakdown segment is already used by another breakdown. Please adjust the description.");
				}

				// Segment number 6 gets no all-versions record; every other segment has one filled
				// by LoadSCOADetails and upserted on Code and SCOAVersion.
				if (segment.SegmentNumber != 6)
				{
					var segmentAllVersions = new SegmentModelAllVersions(core).LoadFromSegmentModel(segment);
					segmentAllVersions.LoadSCOADetails();

					segmentAllVersions.Upsert(new string[] { "Code", "SCOAVersion" });
				}

				segment.Upsert(new string[] { "Code", "SCOAVersion" });
				return segment.ID;
			}
		}
	}
}
