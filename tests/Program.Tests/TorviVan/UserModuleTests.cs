/*
 * Tests the user module's user and permission services against the fake database, whose table
 * answer depends on the UM_User query and on a parameter value of 7 or 8. The first theory
 * composes IUserService through CompositionHelper with TorviVan.dll added, then checks that a
 * token's userId is looked up in UM_User and that an unknown id gives null. The second sets the
 * core's current user from the same lookup and checks that only a super admin keeps the
 * categories.
 */
using System.Linq;
using ElriDex.UserModule.Services;
using Lordenix.Helpers;
using Program.Tests.Evoflow;
using ReportContracts.Models;
using Xunit;

namespace Program.Tests.TorviVan
{
    /// <summary>
    /// The user module's services that the program composes from TorviVan.dll: the user the JWT
    /// filter looks up for the token's userId comes from UM_User on the request's core, and object
    /// permissions follow the current user's type.
    /// </summary>
    [Collection("TorviVan")]
    public class UserModuleTests
    {
        private static readonly string[] UserColumns = { "ID", "Username", "Email", "DisplayName", "EvolutionUserId", "UserTypeId" };

        private static FakeDatabase InstallWithUsers()
        {
            var fake = FakeDatabase.Install();
            // A row is chosen when any parameter value equals the id as a long: 7L returns tester
            // with UserTypeId 1, 8L returns clerk with UserTypeId 2, and any other id, such as 9,
            // gets null, so no user is found.
            fake.Tables = (query, values) =>
                query.Contains("UM_User") && values.Values.Contains(7L)
                    ? FakeDatabase.Table(UserColumns, new object[] { 7L, "tester", "t@example.org", "Tester", 12L, 1L })
                : query.Contains("UM_User") && values.Values.Contains(8L)
                    ? FakeDatabase.Table(UserColumns, new object[] { 8L, "clerk", "c@example.org", "Clerk", 13L, 2L })
                : null;
            return fake;
        }

        [Theory]
        [InlineData(7L, "tester")]
        [InlineData(9L, null)]
        public void TokenUserIsLookedUpInTheUserTable(long userId, string username)
        {
            var fake = InstallWithUsers();
            // The check keeps TorviVan.dll from being added twice to the shared list when the
            // theory runs once for each row.
            if (!CompositionHelper.AdditionalProjects.Contains("TorviVan.dll"))
                CompositionHelper.AdditionalProjects.Add("TorviVan.dll");
            var users = (IUserService)CompositionHelper.GetService(CompositionHelper.GetDefaultContainer(), typeof(IUserService));

            var user = users.GetById(userId);

            Assert.Equal(username, user?.Username);
            Assert.Contains(fake.Executed, e => e.Key.Contains("UM_User") && e.Value.Values.Contains(userId));
            // Only user 7 returns a row, and its UserTypeId of 1 is expected to make it a super
            // admin.
            if (user != null)
                Assert.True(user.IsSuperAdmin);
        }

        [Theory]
        [InlineData(7L, true)]
        [InlineData(8L, false)]
        [InlineData(0L, false)]
        public void ObjectsArePermittedOnlyToTheSuperAdmin(long currentUserId, bool permitted)
        {
            var fake = InstallWithUsers();
            // An id of 0 leaves the core with no current user instead of looking one up.
            fake.Core.CurrentUser = currentUserId == 0 ? null : new global::TorviVan.Helpers.UserModule.UserService().GetById(currentUserId);
            var permissions = new global::TorviVan.Helpers.UserModule.PermissionService();
            permissions.SetCore(fake.Core);
            var categories = new[] { new ReportingCategory(fake.Core) { ID = 1 }, new ReportingCategory(fake.Core) { ID = 2 } };

            // Filtering is all or nothing here: user 7 keeps both categories, while user 8 and no
            // user keep none.
            Assert.Equal(permitted ? 2 : 0, permissions.FilterByObjectPermissions(categories).Count());
        }
    }
}
