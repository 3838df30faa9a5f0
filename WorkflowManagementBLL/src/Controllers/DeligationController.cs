/*
 * Reads and edits delegation data kept in two tables: a selection table holding
 * delegator–delegatee pairs and an assignment table holding the delegatee chosen for a delegator.
 * Each method creates fresh model instances only to get their table names and database handle,
 * builds SQL text and runs it through LinkedLordenixCore.Database. The read methods return
 * DataTables. The write methods return nothing and replace rows by deleting before inserting.
 * Deleting a delegator or a delegatee clears matching rows in both tables in one batch.
 */
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Helpers;
using TorviVan.Controllers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WorkflowManagement.BLL.Models.Deligation;

namespace WorkflowManagement.BLL.Controllers
{
    public class DeligationController : BaseController<DeligateSelection>
    {
        public DeligationController() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <summary>
        /// A delegator has one selection row per delegatee, so DISTINCT collapses these to one row
        /// per delegator. The LEFT JOIN keeps delegators with no assignment, and for them
        /// assignedId and assignedName come back null.
        /// </summary>
        public ActionResult<DataTable> GetDelegator()
        {
            var model = new DeligateSelection();
            var qry = @"SELECT distinct dselection.DeligatorID, muser.Username as username, 
                                            dassignment.assignedId, dassignment.assignedName
                                    FROM " + model.TableName + @" as dselection
                                    INNER JOIN " + UserTbl.userTable + @" as muser
                                        ON dselection.DeligatorID = muser.ID
                                    LEFT JOIN (select deligateeassign.DeligatorID as dId, deligateeassign.DeligateeID as assignedId, 
										duser.Username as assignedName
										FROM " + new DeligateAssignment().TableName + @" as deligateeassign
										INNER JOIN " + UserTbl.userTable + @" as duser
										ON deligateeassign.DeligateeID = duser.ID
										) as dassignment
										ON dselection.DeligatorID = dassignment.dId
                                    ORDER BY userName";
            return ActionResultHelpers.ReturnValid(model.LinkedLordenixCore.Database.FillTable(qry));
        }

        public ActionResult<DataTable> GetDelegatee(long delegatorId)
        {
            var model = new DeligateSelection();
            // countAssignment is 1 only when an assignment row matches both this delegator and
            // this delegatee, so it flags the assigned delegatee. For example, if delegator 5 has
            // delegatees 7 and 8 and is assigned 8, then row 8 gets 1 and row 7 gets 0. The INNER
            // JOIN drops selections whose delegatee has no user row.
            var qry = String.Format(@"SELECT dselection.DeligateeID, muser.Username as username, 
                                    dselection.DeligatorID as deligatorId, IIF(dassignment.id IS NULL,0,1) as countAssignment
                                    FROM {0} as dselection
                                    LEFT JOIN {1} as dassignment 
	                                    ON dassignment.DeligateeID = dselection.DeligateeID
                                        AND dassignment.DeligatorID = dselection.DeligatorID		
                                    INNER JOIN  {2} as muser
                                        ON dselection.DeligateeID = muser.ID
                                    WHERE dselection.DeligatorID = {3}",
                                        model.TableName, new DeligateAssignment().TableName, UserTbl.userTable, delegatorId);
            return ActionResultHelpers.ReturnValid(model.LinkedLordenixCore.Database.FillTable(qry));
        }

        public ActionResult<DataTable> GetUsersForDelegatorList()
        {
            var model = new DeligateSelection();
            // Lists users who have no selection rows as a delegator yet, which are the candidates
            // for a new delegator.
            var qry = @"SELECT ID, Username
                                FROM " + UserTbl.userTable + @"
                                WHERE ID not in (select DeligatorID from " + model.TableName + ")";
            return ActionResultHelpers.ReturnValid(model.LinkedLordenixCore.Database.FillTable(qry));
        }

        public void DeleteDelegator(long delegatorId)
        {
            var model = new DeligateSelection();
            // Assignment rows are removed first and selection rows second, both in one batch sent
            // by a single Run call.
            var qry = String.Format(@"DELETE FROM {0} 
									WHERE DeligatorID = {1};
							DELETE FROM {2} 
									WHERE DeligatorID = {3}",
                            new DeligateAssignment().TableName, delegatorId,
                             model.TableName, delegatorId);
            model.LinkedLordenixCore.Database.Run(qry);
        }

        public void DeleteDelegatee(long delegateeId, long delegatorId)
        {
            var model = new DeligateSelection();
            // Removes a single delegator–delegatee pair from the selection table and from the
            // assignment table.
            var qry = String.Format(@"DELETE FROM {0} 
                                WHERE DeligatorID = {1}  and DeligateeID = {2};
							DELETE FROM {3}  
									WHERE DeligatorID = {4} and DeligateeID = {5}",
                            model.TableName, delegatorId, delegateeId,
                            new DeligateAssignment().TableName, delegatorId, delegateeId);
            model.LinkedLordenixCore.Database.Run(qry);
        }

        public void AddDelegatee(DeligateSelection addedData)
        {
            var model = new DeligateSelection();
            var insertQry = String.Format("({0}, {1}, GetDate(), GetDate())", addedData.DeligatorID, addedData.DeligateeID);

            // Deleting the pair before inserting it means that adding an existing pair leaves one
            // row, not a duplicate, and resets both dates to the server's current time.
            var qry = String.Format(@"DELETE from {0} 
							WHERE DeligatorID = {1}  and DeligateeID = {2};
							INSERT INTO {3} 
                            (DeligatorID, DeligateeID, CreationDate, LastUpdateDate)
                            VALUES ", model.TableName, addedData.DeligatorID, addedData.DeligateeID, model.TableName);
            model.LinkedLordenixCore.Database.Run(qry + insertQry);

        }

        /// <summary>
        /// Replaces the whole delegatee set of one delegator. The delete uses the DeligatorID of
        /// the last item, so all items are expected to share one delegator.
        /// </summary>
        public void AddDelegator(List<DeligateSelection> addedData)
        {
            var model = new DeligateSelection();
            string insertQry = "";
            long delegatorId = 0;
            foreach (var data in addedData)
            {
                // Each item appends a tuple followed by a comma. For example, (5,7) and (5,8)
                // build "(5, 7, GetDate(), GetDate()),(5, 8, GetDate(), GetDate()),".
                insertQry += String.Format("({0}, {1}, GetDate(), GetDate()),",data.DeligatorID, data.DeligateeID);
                delegatorId = data.DeligatorID;
            }
            // The length check keeps Substring from receiving a negative length when nothing was
            // appended.
            if(insertQry.Length > 0)
            {
                insertQry = insertQry.Substring(0, insertQry.Length - 1);
            }

            var qry = String.Format(@"DELETE from {0} 
							WHERE DeligatorID = {1};
							INSERT INTO {2} 
                            (DeligatorID, DeligateeID, CreationDate, LastUpdateDate)
                            VALUES ", model.TableName, delegatorId, model.TableName);
            model.LinkedLordenixCore.Database.Run(qry + insertQry);
        }

        public void UpdateAssignment(DeligateAssignment assigned)
        {
            var model = new DeligateAssignment();
            // All existing assignments of this delegator are deleted first, so at most one row is
            // left for it afterwards.
            var qry = String.Format(@"DELETE from {0}  
                                    WHERE DeligatorID = {1}", model.TableName, assigned.DeligatorID);
            model.LinkedLordenixCore.Database.Run(qry);

            // A DeligateeID of 0 means no assignment: the delegator stays cleared and nothing is
            // inserted. A new row always gets MaxDeligatedAmount 0.
            if(assigned.DeligateeID != 0)
            {
                var insertQry = String.Format("({0}, {1}, 0, GetDate(), GetDate())", assigned.DeligatorID, assigned.DeligateeID);
                qry = @"INSERT INTO " + model.TableName + @" 
                (DeligatorID, DeligateeID, MaxDeligatedAmount, CreationDate, LastUpdateDate)
                VALUES ";
                model.LinkedLordenixCore.Database.Run(qry + insertQry);
                }
        }
    }
}
