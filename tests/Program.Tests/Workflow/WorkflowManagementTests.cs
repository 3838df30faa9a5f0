/*
 * Tests workflow delegation and step deletion on the fake database by checking which SQL
 * statements were recorded in Executed and with which parameters. Each test installs a fresh fake
 * and, where needed, scripts scalar or table answers to steer the code under test.
 */
using System.Linq;
using Program.Tests.Evoflow;
using WorkflowManagement.BLL.Controllers;
using WorkflowManagement.BLL.Models;
using WorkflowManagement.BLL.Models.Deligation;
using Xunit;

namespace Program.Tests.Workflow
{
    [Collection(FakeDatabase.Collection)]
    public class WorkflowManagementTests
    {
        [Theory]
        [InlineData(0L, new[] { "DELETE" })]
        [InlineData(5L, new[] { "DELETE", "INSERT" })]
        public void UpdateAssignmentReplacesTheDelegatorsAssignment(long deligateeId, string[] statements)
        {
            var fake = FakeDatabase.Install();
            var controller = new DeligationController();
            // Clearing after the controller is constructed means only the statements from
            // UpdateAssignment are compared.
            fake.Executed.Clear();

            controller.UpdateAssignment(new DeligateAssignment { DeligatorID = 3, DeligateeID = deligateeId });

            // The first word of each statement gives its kind: a DeligateeID of 0 only deletes the
            // delegator's row, while 5 deletes and then inserts, in that order.
            Assert.Equal(statements, fake.Executed.Select(e => e.Key.Trim().Split(' ')[0].ToUpperInvariant()).ToArray());
            Assert.All(fake.Executed, e => Assert.Contains("DeligateAssignment", e.Key));
            Assert.Contains("DeligatorID = 3", fake.Executed[0].Key);
            // The insert's values start with delegator 3, delegatee 5 and 0.
            if (deligateeId != 0)
                Assert.Contains("(3, 5, 0,", fake.Executed[1].Key);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(2, false)]
        public void DeleteStepKeepsAStepThatWorkflowsStillUse(int members, bool deleted)
        {
            var fake = FakeDatabase.Install();
            // Every scalar query returns the member count, so 2 marks the step as still in use and
            // DeleteStep returns false without deleting, while 0 lets it delete.
            fake.Scalars = (query, values) => members;

            Assert.Equal(deleted, StepMgmtModel.DeleteStep(9));
            Assert.Equal(deleted, fake.Executed.Any(e => e.Key.Contains("DELETE from  _btblCMWorkflowStatus")));
        }

        [Fact]
        public void DeleteWfStepClosesTheGapInTheSequence()
        {
            var fake = FakeDatabase.Install();
            // The looked-up step sits at sequence 2 of workflow 4, so after member 11 is deleted,
            // the last statement moves later steps down by one and leaves no gap.
            fake.Tables = (query, values) => FakeDatabase.Table(new[] { "iWorkflowID", "iSequenceNo" }, new object[] { 4, 2 });

            Assert.True(WorkflowStepModel.DeleteWfStep(11));

            var renumber = fake.Executed.Last();
            Assert.Contains("SET iSequenceNo = iSequenceNo - 1", renumber.Key);
            Assert.Equal(4, renumber.Value["@idWorkflow"]);
            Assert.Equal(2, renumber.Value["@iSequenceNo"]);
            Assert.Contains(fake.Executed, e => e.Key.Contains("DELETE from  _btblCMWorkflowMembers") && (int)e.Value["@idWorkflowMembers"] == 11);
        }

        [Fact]
        public void DeleteWfStepOfAMissingStepDeletesNothing()
        {
            // With no Tables script, the step lookup finds nothing, so DeleteWfStep returns false
            // and no DELETE runs.
            var fake = FakeDatabase.Install();

            Assert.False(WorkflowStepModel.DeleteWfStep(11));
            Assert.DoesNotContain(fake.Executed, e => e.Key.Contains("DELETE"));
        }
    }
}
