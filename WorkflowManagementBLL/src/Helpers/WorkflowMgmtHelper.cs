/*
 * Prepares workflow-management data through one entry point. The entry point registers three query
 * definitions in the shared ADataManager Data dictionary, under the keys "IncidentTypeMgmt",
 * "stepmgmt" and "workflowmgmt". It then creates the incident-type extension table, the
 * workflow-type table and the extension view when they are absent. The incident-type query reads
 * from both created objects through its joins.
 */
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.AData.Services;
using System.Linq;

namespace WorkflowManagement.BLL.Helpers
{
    public class WorkflowMgmtHelper
    {
        /// <summary>
        /// Registering again overwrites the same dictionary keys, and existing tables are skipped,
        /// so repeated calls do not duplicate anything.
        /// </summary>
        public static void setupWfMgmtAdata()
        {
            setupIncidentType();
            setupStepsMgmt();
            setupWorkflowMgmt();
            createTablesAndViews();
        }

        /// <summary>
        /// The view selects from _as_wf_IncidentTypeExt, so that table must be created before the
        /// view. Each object is created only when CheckIfTableExists reports it missing, and the
        /// DDL is sent through FillTable.
        /// </summary>
        private static void createTablesAndViews()
        {
            if (!Core.GetInstance().LordenixCore.Database.CheckIfTableExists("_as_wf_IncidentTypeExt"))
            {
                // Only incidentTypeID is required here. branchID and workflowTypeID may be null,
                // which leaves an incident type without a linked workflow type.
                Core.GetInstance().LordenixCore.Database.FillTable(@"CREATE TABLE [dbo].[_as_wf_IncidentTypeExt](
                                                                 [idIncidentTypeExt] [int] IDENTITY(1,1) NOT NULL Primary key,
                                                                 [branchID] [int] NULL,
                                                                 [incidentTypeID] [int] NOT NULL,
                                                                 [workflowTypeID] [int] NULL)
                                                                ");
            }

            if (!Core.GetInstance().LordenixCore.Database.CheckIfTableExists("_as_wf_WorkflowType"))
            {
                // cName must be present and is limited to 30 characters. cDescription is optional
                // and limited to 50.
                Core.GetInstance().LordenixCore.Database.FillTable(@"CREATE TABLE [dbo].[_as_wf_WorkflowType](
                                                                    [idWorkflowType] [int] IDENTITY(1,1) NOT NULL Primary key,
                                                                    [cName] [varchar](30) NOT NULL,
                                                                    [cDescription] [varchar](50) NULL)
                                                                ");
            }

            if (!Core.GetInstance().LordenixCore.Database.CheckIfTableExists("_as_wf_IncidentTypeExtView"))
            {
                // The view exposes every extension column, and setupIncidentType joins it under
                // the alias itypeExt.
                Core.GetInstance().LordenixCore.Database.FillTable(@"Create view _as_wf_IncidentTypeExtView
                                                                    as
                                                                    Select * from _as_wf_IncidentTypeExt");
            }
        }

        /// <summary>
        /// The INNER JOINs to the group and workflow tables drop incident types that lack either
        /// one. The LEFT JOINs to the extension view and to the workflow type keep incident types
        /// that have no extension row, and their itypeExt and wftype columns come back null.
        /// </summary>
        private static void setupIncidentType()
        {
            var qry = new SQLQueryOptions();
            qry.MultiDatabase = true;
            qry.Select = new SelectQueryOption() { From = "_rtblIncidentType itype" };
            qry.Select.Columns.Add("itype.idIncidentType");
            qry.Select.Columns.Add("itype.cDescription as Description");
            qry.Select.Columns.Add("itype.iIncidentTypeGroupID");
            qry.Select.Columns.Add("itypegroup.cName as GrpName");
            qry.Select.Columns.Add("itype.iWorkflowID");
            qry.Select.Columns.Add("wf.cName as WfName");
            qry.Select.Columns.Add("itype.bAllowOverrideIncidentType as AllowOverrideIncidentType");
            qry.Select.Columns.Add("itype.bPOIncidentType as POIncidentType");
            qry.Select.Columns.Add("itype.cDefaultOutline as DefaultOutline");
            qry.Select.Columns.Add("itype.bActive as Active");
            qry.Select.Columns.Add("wftype.cName as WftypeName");
            qry.Select.Columns.Add("wftype.cDescription as WftypeDescription");
            qry.Select.Columns.Add("itypeExt.*");
            qry.Select.Joins.Add(new SQLJoinType()
            {
                Join = JoinType.InnerJoin,
                TableName = "_btblCMIncidentTypeGroup itypegroup",
                LeftColumn = "itype.iIncidentTypeGroupID",
                RightColumn = "itypegroup.idIncidentTypeGroup"
            });
            qry.Select.Joins.Add(new SQLJoinType()
            {
                Join = JoinType.InnerJoin,
                TableName = "_btblCMWorkflow wf",
                LeftColumn = "itype.iWorkflowID",
                RightColumn = " wf.idWorkflow"
            });
            qry.Select.Joins.Add(new SQLJoinType()
            {
                Join = JoinType.LeftJoin,
                TableName = "_as_wf_IncidentTypeExtView itypeExt",
                LeftColumn = "itype.idIncidentType",
                RightColumn = "itypeExt.IncidentTypeID"
            });
            // The workflow type is reached only through the extension row's WorkflowTypeID, so a
            // missing extension row or a null WorkflowTypeID gives null WftypeName and
            // WftypeDescription.
            qry.Select.Joins.Add(new SQLJoinType()
            {
                Join = JoinType.LeftJoin,
                TableName = "_as_wf_WorkflowType wftype",
                LeftColumn = "itypeExt.WorkflowTypeID",
                RightColumn = "wftype.idWorkflowType"
            });
            ADataManager.GetInstance().Data["IncidentTypeMgmt"] = qry;
        }

        /// <summary>
        /// Defines a query listing workflow statuses, with the code and description columns renamed
        /// to StatusCode and Description.
        /// </summary>
        private static void setupStepsMgmt()
        {
            var qry = new SQLQueryOptions();

            qry.MultiDatabase = true;

            qry.Select = new SelectQueryOption() { From = "_btblCMWorkflowStatus" };
            qry.Select.Columns.Add("idWorkflowStatus");
            qry.Select.Columns.Add("cStatusCode as StatusCode");
            qry.Select.Columns.Add("cDescription as Description");

            ADataManager.GetInstance().Data["stepmgmt"] = qry;
        }

        /// <summary>
        /// Defines a query listing workflows, with the name and description columns renamed to Name
        /// and Description.
        /// </summary>
        private static void setupWorkflowMgmt()
        {
            var qry = new SQLQueryOptions();

            qry.MultiDatabase = true;

            qry.Select = new SelectQueryOption() { From = "_btblCMWorkflow" };
            qry.Select.Columns.Add("idWorkflow");
            qry.Select.Columns.Add("cName as Name");
            qry.Select.Columns.Add("cDescription as Description");

            ADataManager.GetInstance().Data["workflowmgmt"] = qry;
        }

    }
}
