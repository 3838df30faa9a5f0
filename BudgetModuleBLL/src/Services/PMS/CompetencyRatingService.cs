/*
 * Builds, saves and confirms per-period competency rating sheets: managers rate the employees they
 * lead or were delegated, and each employee rates themself. The overview methods find or create a
 * batch for the period and responsible user, then find or create one rating per employee and
 * competency, so reading a sheet also stores missing rows with Rating 0. Saves check who may write
 * a rating before validating and storing it. Confirmation reloads the sheet, requires each rating
 * to carry a comment or a non-zero score, then marks the batch finished and records its workflow
 * status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Lordenix;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using TorviVan.Controllers;
using ElriDex.Services;
using ElriDex.Models;
using Evoflow;
using ElriDex.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Structs;
using ElriDex.Helpers;
using ElriDex.UserModule.Models;
using ElriDex.UserModule.Services;
using static Lordenix.Helpers.ModelCoreProviderHelper;
using static BudgetModule.BLL.Enums.Enums;

namespace BudgetModule.BLL.Services.PMS
{
    public class CompetencyRatingService : BaseController<CompetencyRating>
    {
        #region Injected Services
        /// <summary>
        /// Filled only by CompositionHelper.MefCompose, which ConfirmBatch and GetBatchesManagers
        /// call first; any other method that uses it must compose before doing so.
        /// </summary>
        [Import(typeof(IUserService))]
        private IUserService userService;
        #endregion

        #region Constructor

        public CompetencyRatingService(LordenixCore core)
            : base(core)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the manager-side sheet for a period: the employees rated by managerId and one
        /// non-own rating per employee and competency. Reading writes: a missing batch and missing
        /// ratings are created and saved. Example: 3 employees and 5 competencies give 15 ratings,
        /// each unrated pair stored with Rating 0 and empty Comments.
        /// </summary>
        public ActionResult<CompetencyRatingOverview> GetOverview(long periodId, long managerId)
        {
            var data = new CompetencyRatingOverview
            {
                Period = new PmsPeriod().LoadById(periodId),
                Employees = new List<Employee>(),
                Ratings = new List<CompetencyRating>(),
                Batch = new Batch()
            };

            // Selects employees whose manager is managerId, plus employees of managers with an
            // active All or CompetencyRating delegation to managerId; the LEFT JOIN leaves
            // DelegateeUserId null when no such delegation matches, so only a matching delegation
            // lets the second WHERE branch pass. The manager's own employee row is left out.
            var sqlEmployees = $@" SELECT employee.* FROM 
								{new Employee().TableName} employee
								LEFT JOIN {new Delegation().TableName} delegation ON DelegatorUserId = ManagerId AND DelegateeUserId =  @managerId AND delegation.Active = 1 AND (AssignType = @all OR AssignType = @competencyRating)
								WHERE (ManagerId = @managerId OR DelegateeUserId = @managerId) and EmployeeUserId != @managerId";

            var employeesDataTable = CoreFetcher().Database.FillTable(sqlEmployees, new Dictionary<string, object>
            {
                {"@managerId", managerId},
                {"@all", DelegationAssignType.All},
                {"@competencyRating", DelegationAssignType.CompetencyRating},
            });

            var employees = new List<Employee>();

            foreach (System.Data.DataRow row in employeesDataTable.Rows)
            {
                var employee = new Employee();
                employee.LoadFromDataRow(row, true);
                employees.Add(employee);
            }

            data.Employees = employees;

            // Only the first batch matching period, responsible person and CompetencyRating type
            // is used; none found means one is created.
            var batch = new Batch()
                .GetList<Batch>(new Dictionary<string, object>
                {
                    { "PMSPeriodId", periodId },
                    { "ResponsiblePersonId", managerId },
                    { "BatchTypeID", BatchType.CompetencyRating }
                })
                .FirstOrDefault();

            if (batch == null)
            {
                batch = new Batch
                {
                    PmsPeriodId = periodId,
                    WorkflowId = 0,
                    ResponsiblePersonId = managerId,
                    BatchTypeID = BatchType.CompetencyRating,
                    Status = BatchStatus.New,
                    WorkflowStatus = WorkflowStatus.Draft
                };

                // The batch is saved before competencies are checked, so it exists even when the
                // method returns a failure below.
                batch.Save();
            }

            data.Batch = batch;

            var competencies = new Competency().GetList<Competency>();

            // With no competencies there is nothing to rate; the failed result still carries the
            // period, employees and batch gathered so far.
            if (!competencies.Any())
            {
                return data.ReturnFailedException<CompetencyRatingOverview>(new NullReferenceException("No competencies found"));
            }

            foreach (var employee in employees)
            {
                foreach (var competency in competencies)
                {
                    // IsOwnRating false keeps the manager's rating apart from the employee's
                    // self-rating for the same competency and period.
                    var rating = new CompetencyRating().GetList<CompetencyRating>(new Dictionary<string, object>
                    {
                        { "RatedUserId", employee.EmployeeUserId},
                        { "PmsPeriodId", periodId},
                        { "CompetencyId", competency.ID},
                        {"IsOwnRating",false}
                    })
                    .FirstOrDefault();

                    if (rating == null)
                    {
                        // Placeholder rating: Rating 0 with empty Comments is exactly what
                        // ValidateRatings treats as incomplete, so confirmation fails until it is
                        // filled in.
                        rating = new CompetencyRating
                        {
                            Comments = "",
                            CompetencyId = competency.ID,
                            CreatedUserId = managerId,
                            LastModifiedUserId = managerId,
                            RatedUserId = employee.EmployeeUserId,
                            Rating = 0,
                            PmsPeriodId = periodId,
                            IsOwnRating = false
                        };

                        rating.Save();
                    }

                    data.Ratings.Add(rating);
                }
            }

            return data.ReturnValid<CompetencyRatingOverview>();
        }

        /// <summary>
        /// Self-rating variant: the sheet holds only the caller's employee record and one
        /// IsOwnRating rating per competency, creating the CompetencyOwnRating batch and missing
        /// ratings as side effects.
        /// </summary>
        public ActionResult<CompetencyRatingOverview> GetOwnOverview(long periodId, long authUserId)
        {
            var data = new CompetencyRatingOverview
            {
                Period = new PmsPeriod().LoadById(periodId)
            };

            var employee = new Employee().GetByUserId(authUserId);

            // Unlike the missing-competency case, a missing employee throws instead of returning a
            // failed result.
            if (employee == null)
            {
                throw new BudgetModuleException(
                    $"No employee details found for employee with user id {authUserId}");
            }

            data.Employees = new List<Employee>
            {
                employee
            };
            data.Ratings = new List<CompetencyRating>();
            data.Batch = new Batch();

            var batch = new Batch()
                .GetList<Batch>(new Dictionary<string, object>
                {
                    { "PMSPeriodId", periodId },
                    { "ResponsiblePersonId", authUserId },
                    { "BatchTypeID", BatchType.CompetencyOwnRating }
                })
                .FirstOrDefault();

            if (batch == null)
            {
                batch = new Batch
                {
                    PmsPeriodId = periodId,
                    WorkflowId = 0,
                    ResponsiblePersonId = authUserId,
                    BatchTypeID = BatchType.CompetencyOwnRating,
                    Status = BatchStatus.New,
                    WorkflowStatus = WorkflowStatus.Draft
                };

                batch.Save();
            }

            data.Batch = batch;

            var competencies = new Competency().GetList<Competency>();

            if (!competencies.Any())
            {
                return data.ReturnFailedException<CompetencyRatingOverview>(new NullReferenceException("No competencies found"));
            }

            foreach (var competency in competencies)
            {
                var rating = new CompetencyRating().GetList<CompetencyRating>(new Dictionary<string, object>
                {
                    { "RatedUserId", authUserId},
                    { "PmsPeriodId", periodId},
                    { "CompetencyId", competency.ID},
                    {"IsOwnRating",true}
                })
                .FirstOrDefault();

                if (rating == null)
                {
                    rating = new CompetencyRating
                    {
                        Comments = "",
                        CompetencyId = competency.ID,
                        CreatedUserId = authUserId,
                        LastModifiedUserId = authUserId,
                        RatedUserId = authUserId,
                        Rating = 0,
                        PmsPeriodId = periodId,
                        IsOwnRating = true
                    };

                    rating.Save();
                }

                data.Ratings.Add(rating);
            }

            return data.ReturnValid<CompetencyRatingOverview>();
        }

        /// <summary>
        /// Shows another user's sheet: responsiblePersonId selects whose batch is loaded,
        /// authUserEvoId is the viewer checked against the workflow. Because the overview methods
        /// create missing rows, viewing can also write.
        /// </summary>
        public ActionResult<CompetencyRatingOverview> GetSubmittedOverview(long periodId, long responsiblePersonId,
            long authUserEvoId, bool ownRating)
        {
            if (CanViewSubmittedOverview(periodId, responsiblePersonId, authUserEvoId, ownRating))
            {
                return ownRating ? GetOwnOverview(periodId, responsiblePersonId) : GetOverview(periodId, responsiblePersonId);
            }

            throw new BudgetModuleException("The user is not authorized to view the submitted batch of ratings requested.");
        }

        public bool CanViewSubmittedOverview(long periodId, long responsiblePersonId, long authEvoId, bool ownRating)
        {
            // The batch for this period, person and type is looked up first; its ID is narrowed to
            // int for the workflow lookup.
            var batchID = (int)new Batch(Core)
                .GetList<Batch>(new Dictionary<string, object>
                {
                    { "PMSPeriodId", periodId },
                    { "ResponsiblePersonId", responsiblePersonId },
                    { "BatchTypeID", ownRating ? BatchType.CompetencyOwnRating : BatchType.CompetencyRating }
                })
                .FirstOrDefault().ID;

            // FlowStatus gives the workflow status the batch currently sits at, in the own or
            // manager rating category matching ownRating.
            var currentStatus = new FlowStatus(batchID, ownRating ? (int)Enums.Enums.WorkflowCategories.CompetencyOwnRatings : (int)Enums.Enums.WorkflowCategories.CompetencyRatings);

            // If the workflow member of the current status has agent type 'A', the viewer must be
            // one of its agents; otherwise that member's agent id is taken as a group id and the
            // viewer must belong to the group. The scalar is 1 or 0.
            var query = $@"IF (( SELECT bcm.cAgentType FROM dbo._btblCMWorkflowMembers bcm	WHERE bcm.iWorkflowStatusID = @statusID ) = 'A')
	BEGIN
		SELECT
			CASE
				WHEN ( @AuthEvoId IN (SELECT bcm.iAgentID FROM dbo._btblCMWorkflowMembers bcm	WHERE bcm.iWorkflowStatusID = @statusID) )
					THEN 1
				ELSE 0
			END
	END
ELSE
	BEGIN
		 SELECT
			CASE
				WHEN ( @AuthEvoId IN (SELECT ragm.iAgentID FROM dbo._rtblAgentGroupMembers ragm WHERE ragm.iGroupID = (
						SELECT bcm.iAgentID FROM dbo._btblCMWorkflowMembers bcm	WHERE bcm.iWorkflowStatusID = @statusID) ) )
					 THEN 1
				ELSE 0
			END
	END";

            return Core.Database.RunScalar<bool>(query, new Dictionary<string, object>
            {
                { "@AuthEvoId", authEvoId },
                { "@statusID", currentStatus.StatusId}
            });
        }

        /// <summary>
        /// Routes on the rating's own IsOwnRating flag, so the flag sent by the caller decides
        /// which permission rule applies.
        /// </summary>
        public ActionResult<CompetencyRating> SaveRating(CompetencyRating rating, long authenticatedUserId)
        {
            if(rating == null)
            {
                return rating.ReturnFailedException<CompetencyRating>(new ArgumentNullException(nameof(rating)));
            }
            return rating.IsOwnRating
                ? SaveOwnRating(rating, authenticatedUserId)
                : SaveEmployeeRating(rating, authenticatedUserId);
        }

        /// <summary>
        /// Only the rated user may change a self-rating; a mismatch throws instead of returning a
        /// failed result.
        /// </summary>
        public ActionResult<CompetencyRating> SaveOwnRating(CompetencyRating rating, long authenticatedUserId)
        {
            if (rating.RatedUserId != authenticatedUserId)
            {
                throw new BudgetModuleException("User is not allowed to alter this own competency rating");
            }

            // Set before validation so the stored row names the user who made this change.
            rating.LastModifiedUserId = authenticatedUserId;

            var errors = rating.GetValidationErrors();

            if (errors.HasErrors())
            {
                return rating.ReturnFailedErrorCollection<CompetencyRating>(errors);
            }

            rating.Save();

            return rating.ReturnValid<CompetencyRating>();
        }

        /// <summary>
        /// Static, so it relies on no service state. Allowed when the caller is the rated
        /// employee's manager, or holds an active All or CompetencyRating delegation from that
        /// manager.
        /// </summary>
        public static ActionResult<CompetencyRating> SaveEmployeeRating(CompetencyRating rating, long authenticatedUserId)
        {
            var employee = new Employee()
                .GetList<Employee>(new Dictionary<string, object>
                {
                    { "EmployeeUserId", rating.RatedUserId},
                })
                .FirstOrDefault();

            var delegations = new Delegation()
                .GetList<Delegation>(new Dictionary<string, object>
                {
                    { "DelegateeUserID", authenticatedUserId},
                });

            // Qualifying delegations yield the delegator's id, all others 0. Example: caller 9
            // holding an active All delegation from manager 7 gives [7], so ratings of employees
            // managed by 7 pass.
            var permittedUserIds = delegations.Select(e => (e.Active && (e.AssignType == DelegationAssignType.All || e.AssignType == DelegationAssignType.CompetencyRating))
                ? e.DelegatorUserId
                : 0);

            if ((employee?.ManagerId != authenticatedUserId) && !permittedUserIds.Contains(employee?.ManagerId ?? 0))
            {
                return rating.ReturnFailedException<CompetencyRating>(new ArgumentNullException(nameof(rating), "Authenticated user isn't allowed to enter this rating"));
            }

            rating.LastModifiedUserId = authenticatedUserId;

            var errors = rating.GetValidationErrors();

            if (errors.HasErrors())
            {
                return rating.ReturnFailedErrorCollection<CompetencyRating>(errors);
            }

            rating.Save();

            return rating.ReturnValid<CompetencyRating>();
        }

        public bool ConfirmBatch(long periodId, long authUserId, bool ownRating)
        {
            // Fills the imported userService; without it the GetById call below has nothing to
            // call.
            CompositionHelper.MefCompose(this);

            var requestor = userService.GetById(authUserId);

            // Starts true, so a sheet with no ratings confirms without changing anything.
            var confirmed = true;

            if (ownRating)
            {
                confirmed = ConfirmOwnBatch(periodId, authUserId, requestor, confirmed);
            }
            else
            {
                confirmed = ConfirmEmployeeBatch(periodId, authUserId, requestor, confirmed);
            }

            return confirmed;
        }

        public bool ConfirmOwnBatch(long periodId, long authUserId, IUser requestor, bool confirmed)
        {
            // Reloading through GetOwnOverview creates any missing ratings with Rating 0, so a
            // competency never rated makes validation fail.
            var overview = GetOwnOverview(periodId, authUserId);
            var ratings = overview.Data.Ratings;

            if (ratings.Count() != 0)
            {
                // GetOwnOverview has just found or created this batch, so the lookup by type,
                // period and user finds it.
                var batch = new Batch().Get(BatchType.CompetencyOwnRating, periodId, authUserId);

                confirmed = ValidateRatings(confirmed, ratings);
                // Any incomplete rating returns false before the batch or the workflow record is
                // touched.
                if (!confirmed)
                {
                    return confirmed;
                }

                // Status becomes Finished and WorkflowStatus Confirmed only when every rating is
                // complete.
                batch.Status = confirmed ? BatchStatus.Finished : batch.Status;
                batch.WorkflowStatus = WorkflowStatus.Confirmed;
                // WorkflowId is read for the FlowStatus only after LoadWorkflow has run on the
                // batch.
                batch.LoadWorkflow();
                var AssignedFlowStatus = new FlowStatus((int)batch.WorkflowId, CoreFetcher().Database)
                {
                    CategoryID = (int)Enums.Enums.WorkflowCategories.CompetencyOwnRatings,
                    ObjectID = (int)batch.ID,
                };
                // Stores the batch's workflow status in the CompetencyOwnRatings category, passing
                // the requestor's workflow user id for both user arguments.
                AssignedFlowStatus.SaveToDatabase(AssignedFlowStatus.ObjectID, AssignedFlowStatus.CategoryID, (int)requestor.EvolutionUserId, (int)requestor.EvolutionUserId);

                // Saved after the workflow record, so an exception there leaves the batch with its
                // earlier status.
                batch.Save();
            }

            return confirmed;
        }

        /// <summary>
        /// Same steps as ConfirmOwnBatch for the manager batch: GetOverview recreates placeholders
        /// for every managed and delegated employee, all of them must be complete, and the workflow
        /// record uses the CompetencyRatings category.
        /// </summary>
        public bool ConfirmEmployeeBatch(long periodId, long managerId, IUser requestor, bool confirmed)
        {
            var overview = GetOverview(periodId, managerId);
            var ratings = overview.Data.Ratings;

            if (ratings.Count() != 0)
            {
                var batch = new Batch().Get(BatchType.CompetencyRating, periodId, managerId);

                confirmed = ValidateRatings(confirmed, ratings);
                if (!confirmed)
                {
                    return confirmed;
                }

                batch.Status = confirmed ? BatchStatus.Finished : batch.Status;
                batch.WorkflowStatus = WorkflowStatus.Confirmed;
                batch.LoadWorkflow();
                var AssignedFlowStatus = new FlowStatus((int)batch.WorkflowId, CoreFetcher().Database)
                {
                    CategoryID = (int)Enums.Enums.WorkflowCategories.CompetencyRatings,
                    ObjectID = (int)batch.ID,
                };
                AssignedFlowStatus.SaveToDatabase(AssignedFlowStatus.ObjectID, AssignedFlowStatus.CategoryID, (int)requestor.EvolutionUserId, (int)requestor.EvolutionUserId);

                batch.Save();
            }

            return confirmed;
        }

        /// <summary>
        /// A rating is incomplete only when Comments is blank and Rating is 0; a comment or a
        /// non-zero score is enough. Example: (0, "n/a") and (3, "") pass, (0, "  ") fails. The
        /// result is the incoming flag and-ed with every rating passing; once false it stays false.
        /// </summary>
        public static bool ValidateRatings(bool confirmed, IEnumerable<CompetencyRating> ratings)
        {
            foreach (var rating in ratings)
            {
                if (string.IsNullOrWhiteSpace(rating.Comments) && rating.Rating == 0)
                {
                    confirmed = false;
                }
            }

            return confirmed;
        }

        /// <summary>
        /// Lists the managers owning a CompetencyRating batch for the period, each once;
        /// self-rating batches are not included.
        /// </summary>
        public ActionResult<IEnumerable<IUser>> GetBatchesManagers(long periodId)
        {
            CompositionHelper.MefCompose(this);

            var batches = new Batch()
                .Get(BatchType.CompetencyRating, periodId);

            var managerIds = batches.Select(b => b.ResponsiblePersonId).Distinct();

            // Select is deferred, so GetById runs when the sequence is enumerated, after
            // MefCompose has filled userService.
            var users = managerIds.Select(id => userService.GetById(id));

            return users.ReturnValid<IEnumerable<IUser>>();
        }
        #endregion
    }
}
