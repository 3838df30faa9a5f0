/*
 * Tests PermissionModel. Permissions in nested groups are visible from the model root. A key is
 * unique across the whole model, not just within its group, and Guid.Empty is refused as a key.
 */
using System;
using System.Linq;
using ElriDex.UserModule.Models.Permission;
using Xunit;

namespace Program.Tests.ElriDex
{
    public class PermissionModelTests
    {
        /// <summary>
        /// The key is passed as a string to the constructor, and is parsed to a Guid for the
        /// lookup.
        /// </summary>
        private const string ViewKey = "0f8fad5b-d9cb-469f-a165-70867728950e";

        [Fact]
        public void PermissionsOfNestedGroupsAreFound()
        {
            var model = new PermissionModel();
            var budget = model.AddPermissionGroup(new PermissionGroup("Budget"));
            var lines = budget.AddPermissionGroup(new PermissionGroup("Lines"));
            lines.AddPermission(new Permission(ViewKey, "BUD_LINES_VIEW"));

            Assert.True(model.PermissionKeyExists(Guid.Parse(ViewKey)));
            // Permissions on the model includes those of groups two levels down.
            Assert.Equal("BUD_LINES_VIEW", Assert.Single(model.Permissions).Code);
        }

        [Fact]
        public void ADuplicateKeyAnywhereInTheModelIsRefused()
        {
            var model = new PermissionModel();
            model.AddPermissionGroup(new PermissionGroup("Budget")).AddPermission(new Permission(ViewKey, "A"));
            var tasks = model.AddPermissionGroup(new PermissionGroup("Tasks"));

            // Assert.Throws needs exactly System.Exception here, and the refused permission must
            // not stay in the group.
            Assert.Throws<Exception>(() => tasks.AddPermission(new Permission(ViewKey, "B")));
            Assert.Empty(tasks.Permissions);
        }

        [Fact]
        public void AnEmptyKeyIsRefused()
        {
            // The Guid constructor rejects the empty Guid with ArgumentException.
            Assert.Throws<ArgumentException>(() => new Permission(Guid.Empty, "X"));
        }
    }
}
