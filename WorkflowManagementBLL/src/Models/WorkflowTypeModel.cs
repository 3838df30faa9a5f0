/*
 * Reads every row of _as_wf_WorkflowType through the core's database and maps each row to a model,
 * with no filter or ordering in the query.
 */
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WorkflowManagement.BLL.Models
{
    public class WorkflowTypeModel
    {
        public int Id { set; get; }
        public int IdWorkflowType { set; get; }
        public string Name { set; get; }
        public string Description { set; get; }
        public static List<WorkflowTypeModel> getWorkflowTypes()
        {
            List<WorkflowTypeModel> _wftypes = new List<WorkflowTypeModel>();
            string qry = "SELECT idWorkflowType, cName, cDescription from _as_wf_WorkflowType";

            var tbl = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(qry);
            foreach (System.Data.DataRow r in tbl.Rows)
            {
                var item = new WorkflowTypeModel();
                // Id and IdWorkflowType both receive idWorkflowType, so the two properties always
                // hold the same value.
                item.Id = Convert.ToInt32(r["idWorkflowType"]);
                item.IdWorkflowType = Convert.ToInt32(r["idWorkflowType"]);
                item.Name = r["cName"].ToString();
                // cDescription is nullable. A null arrives as DBNull, whose ToString gives an
                // empty string, so Description is never null.
                item.Description = r["cDescription"].ToString();

                _wftypes.Add(item);
            }
            return _wftypes;
        }
    }
}
