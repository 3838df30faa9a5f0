/*
 * Tests the Evoflow rules on the fake database. Relational conditions read their values through
 * Ptr getters when they are validated. InstallTwoStepFlow scripts a workflow for the NextStep and
 * CanReject tests: workflow 12 with two steps, current status 5 whose agent is 7, and an incident
 * ID of 41. Other tests check that InitializeDatabase creates only a view that is reported
 * missing, and how Workflow.GetStep turns a sequence number into a step.
 */
using System.Collections.Generic;
using Evoflow;
using Lordenix.Security.UserManagement;
using Moq;
using Xunit;

namespace Program.Tests.Evoflow
{
    [Collection(FakeDatabase.Collection)]
    public class FlowRulesTests
    {
        [Theory]
        [InlineData(1, FlowConditionOperator.Equal, 1, true)]
        [InlineData(1, FlowConditionOperator.NotEqual, 1, false)]
        [InlineData(1, FlowConditionOperator.LessThan, 2, true)]
        [InlineData(2, FlowConditionOperator.LessThanOrEqual, 2, true)]
        [InlineData(2, FlowConditionOperator.GreaterThan, 2, false)]
        [InlineData(3, FlowConditionOperator.GreaterThanOrEqual, 2, true)]
        public void RelationalConditionComparesTheLiveValues(int left, FlowConditionOperator op, int right, bool expected)
        {
            var leftValue = 0;
            // Each Ptr wraps a getter and a setter over a captured local, so changes made after
            // construction can be seen.
            var condition = new RelationalCondition<int>(
                new Ptr<int>(() => leftValue, v => leftValue = v), op, new Ptr<int>(() => right, v => right = v));

            // The value is read when the condition is validated, not when it is built.
            leftValue = left;

            // Validate is given null. The result here depends only on the two pointed-to values.
            Assert.Equal(expected, condition.Validate(null));
        }

        /// <summary>A two-step workflow 12 whose current step 5 has agent 7; the incident post answers 41.</summary>
        private static FakeDatabase InstallTwoStepFlow()
        {
            var fake = FakeDatabase.Install();
            // COUNT(*) answers 2 steps, the member status query answers status 5, and the incident
            // post answers 41. Every other scalar gets the type's default.
            fake.Scalars = (query, values) =>
                query.Contains("COUNT(*)") ? 2
                : query.Contains("iWorkflowStatusID from _btblCMWorkFlowMembers") ? 5
                : query.Contains("DECLARE @RC int") ? 41
                : null;
            // These rows make up workflow 12, status 5 (code MGR) and an agent row of type "A"
            // with ID 7.
            fake.Tables = (query, values) =>
                query.Contains("from _btblCMWorkflow where") ? FakeDatabase.Table(new[] { "idWorkflow", "cName", "cDescription" }, new object[] { 12, "Budget", "" })
                : query.Contains("from _btblCMWorkflowStatus") ? FakeDatabase.Table(new[] { "idWorkflowStatus", "cStatusCode", "cDescription" }, new object[] { 5, "MGR", "Manager" })
                : query.Contains("SELECT cAgentType, iAgentID") ? FakeDatabase.Table(new[] { "cAgentType", "iAgentID" }, new object[] { "A", 7 })
                : null;
            return fake;
        }

        [Theory]
        [InlineData(7, 500, true)]   // the step's agent, within the limit: on to step 2 of 2
        [InlineData(7, 1500, false)] // a flow condition fails: the step stays
        [InlineData(8, 500, false)]  // not an approver of the step
        public void NextStepMovesOnOnlyForAnApproverWhenTheConditionsHold(int userId, int amount, bool moves)
        {
            var fake = InstallTwoStepFlow();
            var limit = 1000;
            // The requester 99 is neither of the users in the cases.
            var status = new FlowStatus(fake.Core) { WorkflowId = 12, ObjectID = 3, CategoryID = 2, RequesterId = 99 };
            status.Conditions = new List<IFlowCondition>
            {
                new RelationalCondition<int>(new Ptr<int>(() => amount, v => amount = v), FlowConditionOperator.LessThanOrEqual, new Ptr<int>(() => limit, v => limit = v)),
            };

            // For user 7 with amount 500, the condition 500 <= 1000 holds, so CurrentStep goes
            // from 0 to 1 and IncidentId takes 41. An amount of 1500 or user 8 leaves both at 0.
            Assert.Equal(moves, status.NextStep(out var error, userId, fake.Database));

            // In every case, the refusal is expected to leave error empty.
            Assert.Equal("", error);
            Assert.Equal(moves ? 1 : 0, status.CurrentStep);
            Assert.Equal(moves ? 41 : 0, status.IncidentId);
        }

        [Theory]
        [InlineData(7, false, true)]  // the step's agent
        [InlineData(8, false, false)] // not an approver of the step
        [InlineData(8, true, true)]   // a super admin
        public void CanRejectOnlyForAnApproverOrASuperAdmin(int userId, bool superAdmin, bool canReject)
        {
            var fake = InstallTwoStepFlow();
            var user = new Mock<IUser>();
            user.SetupGet(u => u.ID).Returns(userId);
            user.SetupGet(u => u.IsSuperAdmin).Returns(superAdmin);
            var status = new FlowStatus(fake.Core) { WorkflowId = 12, ObjectID = 3, CategoryID = 2, RequesterId = 99 };

            Assert.Equal(canReject, status.CanReject(user.Object));
        }

        [Fact]
        public void InitializeDatabaseCreatesOnlyTheMissingView()
        {
            var fake = FakeDatabase.Install();
            // Only lookups with a @tableName parameter get an answer here: 0 for AgentGroupView
            // and 1 for all other names. Other scalars get the default.
            fake.Scalars = (query, values) =>
                values.ContainsKey("@tableName") ? ((string)values["@tableName"] == "AgentGroupView" ? 0 : 1) : null;

            FlowManager.InitializeDatabase(false, fake.Core);

            // Exactly one CREATE VIEW is expected, and it must name AgentGroupView.
            var created = fake.Executed.FindAll(e => e.Key.Contains("CREATE VIEW"));
            Assert.Single(created);
            Assert.Contains("AgentGroupView", created[0].Key);
        }

        [Theory]
        [InlineData(1, 7L, 7L)]   // the step at sequence 1 is status 7
        [InlineData(3, 7L, null)] // past the last step: no step
        [InlineData(1, 0L, null)] // no status at that sequence: no step
        public void WorkflowGetStepReadsTheStepAtTheSequenceNumber(int sequence, long statusId, long? expectedStep)
        {
            var fake = FakeDatabase.Install();
            var sequences = new List<object>();
            fake.Scalars = (query, values) =>
            {
                // Three steps. Every other scalar is taken to be the status lookup by sequence
                // number, and its parameter is recorded.
                if (query.Contains("COUNT(*)")) return 3;
                sequences.Add(values["@sequenceNum"]);
                return statusId;
            };
            // The row echoes @id, so the step's Id is the status ID that the scalar returned.
            fake.Tables = (query, values) => FakeDatabase.Table(new[] { "idWorkflowStatus", "cStatusCode", "cDescription" },
                new object[] { values["@id"], "APP", "Approval" });

            var step = new global::Evoflow.Workflow { Id = 12 }.GetStep(sequence, fake.Database);

            // With statusId 0, or with sequence 3 against a count of 3, no step comes back.
            Assert.Equal(expectedStep, step?.Id);
            if (step != null)
            {
                Assert.Equal("APP", step.Code);
                // A step found means exactly one lookup, made with the sequence number as given.
                Assert.Equal(new object[] { sequence }, sequences);
            }
        }
    }
}
