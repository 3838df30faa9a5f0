/*
 * Turns SCOA chart nodes into GL segments in _etblGLSegment and keeps a model record of each.
 * LoadFromAccountAndDescription reads a node from the SCOA database by its SCOAId; when the node
 * allows breakdown, it reuses the breakdown record with the same description under that node or
 * numbers a new one, suffixing the code. CreateSegment then writes the segment by its code,
 * inserting or updating, stores the resulting idSegment here, saves this model and, when the minor
 * version from CoreHelper is 20 or above, links the segment to its SCOA account.
 * LoadMscSegmentFromDescription instead picks an existing segment number 6 by description.
 */
using ElriDex.Enums;
using Lordenix.Data.Databases;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.IDP;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class SegmentModel : DataAwareObject
    {
        private string[] segmentKeys;

        public SegmentModel() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke()) { }

        public SegmentModel(Lordenix.LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// A blank scoaId returns without touching the model or ec; an unknown one adds a Critical
        /// error and returns, so callers check ec before calling CreateSegment. scoaTableName picks
        /// which SCOA table is searched.
        /// </summary>
        public void LoadFromAccountAndDescription(int segNr,string scoaId, string description, string scoaTableName, ElriDex.Models.ErrorCollection ec)
        {
            if (string.IsNullOrWhiteSpace(scoaId))
                return;
            var scoaDb = new ScoaDatabaseHelper().GetScoaDb(LinkedLordenixCore);
            var dt = scoaDb.FillTable("SELECT * FROM " + scoaTableName + " WHERE SCOAId = @Guid", new Dictionary<string, object> { { "@Guid", scoaId } });
            if (dt.Rows.Count <= 0)
            {
                ec.Add(Severity.Critical, "No SCOA segment was found with SCOAId: " + scoaId);
                return;
            }
            var node = dt.Rows[0];
            SegmentNumber = segNr;
            NodeId = Convert.ToInt32(node["ID"]);
            SCOAFile = node["SCOAFile"]?.ToString();
            Code = node["ShortCode"]?.ToString();
            Description = node["ShortDescription"]?.ToString();
            AccountNumber = node.FieldOrDefault<string>("AccountNumber");
            // SCOAId and ParentSCOAId must hold GUID text; new Guid throws otherwise, including
            // when the column is NULL.
            NodeGuid = new Guid(node["SCOAId"].ToString());
            BreakDownAllowed = node["BreakDownAllowed"]?.ToString();
            BreakDownSegmentParentId = 0;
            ParentSCOAId = new Guid(node["ParentSCOAId"].ToString());
            SCOALevel = node["SCOALevel"]?.ToString();
            VATStatus = node["VATStatus"]?.ToString();
            Principle = node["Principle"]?.ToString();
            BPostingLevel = node["bPostingLevel"]?.ToString();
            SCOAAccount = node["SCOAAccount"]?.ToString();
            // 0 marks the segment as not yet in the GL, which CreateSegment requires before it
            // will write anything.
            SegmentId = 0;
            // A node that does not allow breakdown is used as is, keeping its own code and short
            // description; the description argument is then ignored.
            if (node["BreakDownAllowed"]?.ToString() == "No")
                return;
            // NodeGuid must be loaded before the breakdown lookups, which pass it as the parent
            // GUID. Example: node code ABC with breakdowns 1 and 2 already stored and a new
            // description gives InternalBreakDownNumber 3 and Code ABC-3.
            BreakDownSegmentParentGuid = NodeGuid;
            if (!LoadExistingBreakdownSegment(description))
                BreakDownSegment();

            // Set last so a breakdown segment carries the caller's description instead of the
            // node's short description.
            Description = description;
        }

        /// <summary>
        /// Only looks up an existing segment number 6 by exact description; it sets a nonzero
        /// SegmentId, so a later CreateSegment call writes nothing. No match adds a Critical error
        /// and leaves the fields unchanged.
        /// </summary>
        public void LoadMscSegmentFromDescription(string description,  ElriDex.Models.ErrorCollection ec)
        {
            var dt = LinkedLordenixCore.Database.FillTable("SELECT idSegment, cCode FROM _etblGLSegment WHERE cDescription = @description AND iSegmentNo = 6", new Dictionary<string, object> { { "@description", description } });
            if (dt.Rows.Count <= 0)
            {
                ec.Add(Severity.Critical, "A Segment was not found with description '" + description + "'. Please add it in Evolution");
                return;
            }
            SegmentNumber = 6;
            Description = description;
            Code = dt.Rows[0]["cCode"]?.ToString();
            SegmentId = Convert.ToInt32(dt.Rows[0]["idSegment"]);
        }

        /// <summary>
        /// Searches this model's own table for a breakdown under NodeGuid with exactly this
        /// description; on a match it copies the stored code and number and returns true, otherwise
        /// it returns false and changes nothing.
        /// </summary>
        public bool LoadExistingBreakdownSegment(string description)
        {
            var dt = LinkedLordenixCore.Database.FillTable(@"select * from " + TableName + @" where 
BreakDownSegmentParentGuid = @BreakDownSegmentParentGuid AND
Description = @Description
", new Dictionary<string, object> { { "@BreakDownSegmentParentGuid", NodeGuid }, { "@Description", description } });
            if (dt.Rows.Count < 1)
                return false;
            Code = dt.Rows[0].FieldOrDefault<string>("Code");
            InternalBreakDownNumber = dt.Rows[0].FieldOrDefault<int>("InternalBreakDownNumber");
            return true;
        }

        /// <summary>
        /// Takes the highest InternalBreakDownNumber under NodeGuid and adds 1, or uses 1 when none
        /// exist, then appends it to the current Code; calling it twice appends two suffixes.
        /// </summary>
        public void BreakDownSegment()
        {
            var dt = LinkedLordenixCore.Database.FillTable(@"select * from " + TableName + @" where BreakDownSegmentParentGuid = @BreakDownSegmentParentGuid 
order by InternalBreakDownNumber desc", new Dictionary<string, object> { { "@BreakDownSegmentParentGuid", NodeGuid } });
            InternalBreakDownNumber = dt.Rows.Count > 0 ? dt.Rows[0].FieldOrDefault<int>("InternalBreakDownNumber") + 1 : 1;
            Code += "-" + InternalBreakDownNumber;
        }

        public int SegmentNumber { get; set; }
        [Unique, SizeConstraint(25)]
        public string Code { get; set; }
        public string Description { get; set; }
        [SizeConstraint(50)]
        public string AccountNumber { get; set; }
        public long NodeId { get; set; }
        public Guid NodeGuid { get; set; }

        public string BreakDownAllowed { get; set; }
        public int InternalBreakDownNumber { get; set; }
        public long BreakDownSegmentParentId { get; set; }
        public Guid BreakDownSegmentParentGuid { get; set; }
        public Guid ParentSCOAId { get; set; }
        public string SCOAFile { get; set; }
        public string SCOALevel { get; set; }
        public string VATStatus { get; set; }
        public string Principle { get; set; }
        public string BPostingLevel { get; set; }
        public string SCOAAccount { get; set; }
        public int SCOAVersion { get; set; }

        [IgnoreProperty]
        public string TruncatedDescription => Description.Truncate(24);
        public int SegmentId { get; set; }
        [IgnoreProperty]
        public string[] SegmentKeys { get { if (segmentKeys == null && SCOAVersion > 0 && AccountNumber != "") { segmentKeys = new string[] { }; } return segmentKeys; } set => segmentKeys = value; }

        /// <summary>
        /// Needs SCOAVersion and AccountNumber set first, as both are passed to the tree lookup.
        /// </summary>
        public void LoadSegmentKeys()
        {
            segmentKeys = new DefaultsHelper(LinkedLordenixCore).GetSegmentTreeForAccountNumber(SCOAVersion, AccountNumber);
        }

        /// <summary>
        /// Does nothing when SegmentId is already set or Code is blank. SCOAVersion is set first
        /// because the insert and update parameters include it. The GL row is matched by cCode
        /// alone.
        /// </summary>
        public void CreateSegment(int scoaVersion)
        {
            if (SegmentId != 0 || string.IsNullOrWhiteSpace(Code)) return;
            SCOAVersion = scoaVersion;
            var param = new Dictionary<string, object>
            {
                ["@code"] = Code
            };

            ConstructedQuery query = new ConstructedQuery("select idSegment from _etblGLSegment where cCode = @code") { Values = param };
            var dt = LinkedLordenixCore.Database.FillTable(query);

            if (dt.Rows.Count > 0)
            {
                // segment exists, update it
                UpdateSegment();
                SegmentId = Convert.ToInt32(dt.Rows[0][0]);
                
                // Saved after SegmentId is known so the model record stores it; SetImScoaAccountId
                // then joins _as_DORDERA_SegmentModel on SegmentId and SCOAVersion.
                Save(false);

                SetImScoaAccountId(Code, NodeGuid);
            }
            else
            {
                // add new segment
                AddSegment();
                // The same code query is run again to read the idSegment the insert created; no
                // row means the insert failed and an exception is thrown.
                dt = LinkedLordenixCore.Database.FillTable(query);
                if (dt.Rows.Count <= 0)
                    throw new BudgetModuleException("Failed to add segment with code '" + Code + "' to database");
                SegmentId = Convert.ToInt32(dt.Rows[0][0]);

               
                Save(false);

                SetImScoaAccountId(Code, NodeGuid);
            }
        }

        /// <summary>
        /// Updates every GL segment with this code, taking imSCOAAccountID from the SCOA account
        /// whose SCOAId is the model's NodeGuid and whose NextSubAccountNumber equals the model's
        /// SCOAVersion. scoaId only gates the call; the join reads NodeGuid from the stored model.
        /// </summary>
        private void SetImScoaAccountId(string code, Guid scoaId)
        {
            var ch = new CoreHelper(core);
            var ver = ch.GetCurrentVersion(CoreHelper.EvolutionVersion.Minor);
            if (ver < 20 || scoaId == Guid.Empty)
                return;  //only set on v2020 and above


            //This was added in v2020 to ensure that the imScoaAccount field points to the relevant account
            var param = new Dictionary<string, object> { ["@cCode"] = code };
            // Because both joins are LEFT and the segment-number test sits in the ON clause, a
            // segment number 6 or an unmatched account sets imSCOAAccountID to NULL rather than
            // skipping the row.
            string update = @"UPDATE S SET S.imSCOAAccountID = A.idGLmSCOAAccount 
from  _etblGLSegment S 
	LEFT JOIN _as_DORDERA_SegmentModel SM on s.idSegment = SM.SegmentId AND S.uiSCOAVersion = SM.SCOAVersion 
	LEFT JOIN    _etblGLmSCOAAccounts A on A.SCOAId = SM.NodeGuid AND    A.NextSubAccountNumber = SM.SCOAVersion 
	AND S.iSegmentNo <> 6 
WHERE S.cCode = @cCode";

            LinkedLordenixCore.Database.Run(update, param);



        }

        /// <summary>
        /// Matches on cCode and rewrites description, modified date and all SCOA columns; the
        /// segment number and created date stay as stored.
        /// </summary>
        private void UpdateSegment()
        {
            var param = GetGLSegmentParameters();

            LinkedLordenixCore.Database.Run(@"UPDATE [dbo].[_etblGLSegment]
   SET [cDescription] = @cDescription
	  ,[_etblGLSegment_dModifiedDate] = @_etblGLSegment_dModifiedDate
, [ucGLSAccountNumber]			   =  @accountNo
, [ucGLSGUID]					   =  @Guid
, [ucGLSBreakDownParentGUID]	   =  @BreakDownParentGUID
,[ucGLSParentGUID]				   =  @ParentGuid
,[ucGLSSCOAFile]				   =  @ScoaFile
,[ucGLSSCOAAccount]				   =  @ScoaAccount
,[ucGLSSCOALevel]				   =  @ScoaLevel
,[ucGLSShortDescription]		   =  @ShortDescription
,[ucGLSVATStatus]				   =  @VatStatus
,[ucGLSBreakDownAllowed]		   =  @BreakdownAllowed
,[ucGLSPrinciple]				   =  @Principle
,[ucGLSbPostingLevel]			   =  @PostingLevel
,[uiSCOAVersion]				   =  @SCOAVersion
 WHERE cCode = @cCode", param);
        }

        private void AddSegment()
        {
            var param = GetGLSegmentParameters();
            // Only the insert needs the segment number, so it is added here rather than in the
            // shared parameters.
            param.Add("@iSegmentNo", SegmentNumber);
            LinkedLordenixCore.Database.Run(@"INSERT INTO [dbo].[_etblGLSegment]
		   ([iSegmentNo]
		   ,[cCode]
		   ,[cDescription]
		   ,[_etblGLSegment_iBranchID]
		   ,[_etblGLSegment_dCreatedDate]
		   ,[_etblGLSegment_dModifiedDate]
		   ,[_etblGLSegment_iCreatedBranchID]
		   ,[_etblGLSegment_iModifiedBranchID]
		   ,[_etblGLSegment_iCreatedAgentID]
		   ,[_etblGLSegment_iModifiedAgentID]
		   ,[_etblGLSegment_iChangeSetID]
		   ,[iSegmentBranchID]
		   ,[_etblGLSegment_Checksum]
, [ucGLSAccountNumber]
, [ucGLSGUID]
, [ucGLSBreakDownParentGUID]
,[ucGLSParentGUID]
,[ucGLSSCOAFile]
,[ucGLSSCOAAccount]
,[ucGLSSCOALevel]
,[ucGLSShortDescription]
,[ucGLSVATStatus]
,[ucGLSBreakDownAllowed]
,[ucGLSPrinciple]
,[ucGLSbPostingLevel]
,[uiSCOAVersion]
)
	 VALUES
		   (@iSegmentNo
		   ,@cCode
		   ,@cDescription
		   ,0
		   ,@_etblGLSegment_dCreatedDate
		   ,@_etblGLSegment_dModifiedDate
		   ,0
		   ,0
		   ,1
		   ,1
		   ,1
		   ,NULL
		   ,NULL
, @accountNo
, @Guid
, @BreakDownParentGUID
, @ParentGuid
, @ScoaFile
, @ScoaAccount
, @ScoaLevel
, @ShortDescription
, @VatStatus
, @BreakdownAllowed
, @Principle
, @PostingLevel
, @SCOAVersion
)
", param);
        }

        /// <summary>
        /// Shared by insert and update. Truncate is applied with 850 for cDescription, 50 for the
        /// short description, 250 for SCOAAccount and 255 for Principle; the created and modified
        /// dates both take DateTime.Now, local time. Null SCOA strings become empty strings, but
        /// account number and BreakDownAllowed are passed as they are.
        /// </summary>
        private Dictionary<string, object> GetGLSegmentParameters()
        {
            return new Dictionary<string, object>
            {
["@cCode"] = Code,
["@cDescription"]= Description.Truncate(850),
["@_etblGLSegment_dCreatedDate"] = DateTime.Now,
["@_etblGLSegment_dModifiedDate"] = DateTime.Now,
["@accountNo"] = AccountNumber,
["@Guid"] = NodeGuid,
["@BreakDownParentGUID"] = BreakDownSegmentParentGuid,
["@ParentGuid"] = ParentSCOAId,
["@ScoaFile"] = SCOAFile ?? string.Empty,
["@ScoaAccount"] = SCOAAccount.Truncate(250) ?? string.Empty,
["@ScoaLevel"] = SCOALevel ?? string.Empty,
["@ShortDescription"] = Description.Truncate(50) ?? string.Empty,
["@VatStatus"] = VATStatus ?? string.Empty,
["@BreakdownAllowed"] = BreakDownAllowed,
["@Principle"] = Principle.Truncate(255) ?? string.Empty,
["@PostingLevel"] = BPostingLevel ?? string.Empty,
["@SCOAVersion"] = SCOAVersion
            };
        }
    }
}
