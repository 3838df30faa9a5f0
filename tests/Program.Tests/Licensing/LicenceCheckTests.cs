/*
 * Runs the licence checks against a licence server started locally by LicenseServer.Program.Start
 * and asserts how each one is refused: online activation, offline activation through a request and
 * answer file, the daily check of a stored licence, and the login check. RunAgainstStandIn picks a
 * free loopback port and starts the server on it. It then builds a new application domain with a
 * Runner proxy inside, points that domain's licence settings at the port and runs one check. Each
 * check returns a string array, which crosses the domain boundary by value. The domain is unloaded
 * and the server closed whatever the outcome.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using LicenseV2Models.Enums;
using LicenseV2Models.Exceptions;
using LicenseV2Models.Helpers;
using LicenseV2Models.Models;
using LicenseV2ModuleApi.Helpers;
using LicenseV2ModuleApi.Models;
using Program.Tests.Reports;
using Xunit;

namespace Program.Tests.Licensing
{
    /// <summary>
    /// The licence check against the licence-server stand-in, started here on a free loopback
    /// port. Each check runs in its own application domain whose LicenseV2Models settings
    /// (BaseAddress, UseHttpPrefix) point at the stand-in, because they are read once per domain.
    /// </summary>
    public class LicenceCheckTests
    {
        [Fact]
        public void Activation_IsRefusedByTheLicenceServer()
        {
            // The result is read by position: response code, message, IsValid, then the number of
            // stored licence session rows.
            var result = RunAgainstStandIn(runner => runner.Activate());

            Assert.Equal(Response.NoContractFound.ToString(), result[0]);
            Assert.Contains("No contract can be found", result[1]);
            Assert.Equal("False", result[2]);
            // After a refused activation the test expects the licence to stay invalid and no row
            // in the in-memory session table.
            Assert.Equal("0", result[3]);
        }

        [Fact]
        public void DailyCheckOfAStoredLicence_IsRefusedAndReported()
        {
            var result = RunAgainstStandIn(runner => runner.CheckStoredLicence());

            // The daily check reports through LicenseCheckFailedEvent instead of throwing, so the
            // reason and the server's text come from the captured event arguments.
            Assert.Equal(LicenseCheckFailedEventArgs.ERreason.CheckError.ToString(), result[0]);
            Assert.Contains("No contract can be found", result[1]);
            Assert.Equal("False", result[2]);
        }

        [Fact]
        public void OfflineActivation_TheServersAnswerFileIsRefused()
        {
            var result = RunAgainstStandIn(runner => runner.ActivateOffline());

            Assert.Equal(Response.NoContractFound.ToString(), result[0]);
            Assert.Contains("No contract can be found", result[1]);
            Assert.Equal("False", result[2]);
            Assert.Equal("0", result[3]);
        }

        [Fact]
        public void LoginCheckWithoutStoredLicence_ReportsTheMissingLicence()
        {
            var result = RunAgainstStandIn(runner => runner.LoginCheck());

            // No _as__LicenseWebSession row was seeded here; the result has no message, so IsValid
            // and the session count sit at positions 1 and 2.
            Assert.Equal(LicenseCheckFailedEventArgs.ERreason.LicenseWebSessionMissing.ToString(), result[0]);
            Assert.Equal("False", result[1]);
            Assert.Equal("0", result[2]);
        }

        private static string[] RunAgainstStandIn(Func<Runner, string[]> run)
        {
            // A new port for each call gives each check its own server and a distinct domain name.
            var port = FreePort();
            var server = LicenseServer.Program.Start(port);
            AppDomain domain = null;
            try
            {
                // ApplicationBase is the test's base directory, so the new domain can load the
                // test assembly and the Runner type from it.
                domain = AppDomain.CreateDomain("licence" + port, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
                // Runner derives from MarshalByRefObject, so this is a proxy: every call below
                // runs inside the new domain, against that domain's own static PropertyHelper and
                // settings state.
                var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                // Must come before run, because the settings are read once per domain and the
                // first read fixes the address.
                runner.PointAtStandIn(port);
                return run(runner);
            }
            finally
            {
                // domain stays null if CreateDomain threw; unloading discards the domain's
                // statics, so the next check starts with unread settings.
                if (domain != null)
                    AppDomain.Unload(domain);
                // Reached on every path, including when domain setup or the check throws.
                server.Close();
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the operating system choose an unused port; the listener is stopped at
            // once so the server can bind the same number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs inside the configured domain, on the in-memory database.
        /// </summary>
        public class Runner : MarshalByRefObject
        {
            /// <summary>
            /// Each Runner, and so each domain, has its own in-memory database, reached by the
            /// licence code through db.Core.
            /// </summary>
            private readonly InMemoryDatabase db = new InMemoryDatabase();

            public Runner()
            {
                // PropertyHelper.Properties is static, so these product values are set per domain
                // when the Runner is built inside it.
                PropertyHelper.Properties[PropertyHelper.ProductCode] = "TEST-PRODUCT";
                PropertyHelper.Properties[PropertyHelper.ProductName] = "Program";
                PropertyHelper.Properties[PropertyHelper.AppVersion] = "1.0.0.0";
                PropertyHelper.Properties[PropertyHelper.DatabaseVersion] = "1.0.0.0";
            }

            /// <summary>
            /// Sets the LicenseV2Models settings as the program's configuration does (BaseAddress,
            /// UseHttpPrefix) before this domain first reads them; refuses to go on when the
            /// licence address is not the stand-in's.
            /// </summary>
            public void PointAtStandIn(int port)
            {
                // The settings class is reached by reflection through the assembly that holds
                // Packet; Default is the static instance the licence code reads.
                var settings = (ApplicationSettingsBase)typeof(Packet).Assembly.GetType("LicenseV2Models.Properties.Settings")
                    .GetProperty("Default", BindingFlags.Public | BindingFlags.Static).GetValue(null);
                // Reading first loads the configured values, which a later first read would
                // otherwise load over the ones set here.
                var configured = settings["BaseAddress"];
                // The chosen port goes into the base address, with a trailing slash so that
                // relative paths such as "offline" append cleanly.
                settings["BaseAddress"] = "http://127.0.0.1:" + port + "/";
                settings["UseHttpPrefix"] = false;
                // Reading back through NetworkSettings checks the value the licence code will see;
                // on a mismatch this throws before any check can contact another server.
                if (LicenceAddress() != "http://127.0.0.1:" + port + "/")
                    throw new InvalidOperationException("The licence settings do not point at the stand-in: " + LicenceAddress());
            }

            /// <summary>
            /// Kept apart: Mono may run the settings' type initializer as soon as it compiles a
            /// method that reads them, that is before the values above are set.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static string LicenceAddress()
            {
                return global::LicenseV2Models.Models.Settings.NetworkSettings.BaseAddress;
            }

            public string[] Activate()
            {
                try
                {
                    // The async validation is waited on synchronously; a refusal arrives as
                    // LicenseActivationFailedException carrying the server's Response code.
                    new LicenseHelper(db.Core).ValidateLicense(new ValidationData { CustomerCode = "C1", CustomerPassword = "secret", LocationCode = "L1" }).GetAwaiter().GetResult();
                    // "accepted" fills position 0 when nothing was thrown, so the test's assertion
                    // on the response code fails with a readable value.
                    return new[] { "accepted", "", LicenseHelper.IsValid.ToString(), Sessions() };
                }
                catch (LicenseActivationFailedException e)
                {
                    return new[] { e.ServerResponse.ToString(), e.Message, LicenseHelper.IsValid.ToString(), Sessions() };
                }
            }

            /// <summary>
            /// The request file is taken to the licence server (posted as it would be online) and
            /// the file it answers with is uploaded.
            /// </summary>
            public string[] ActivateOffline()
            {
                var helper = new OfflineLicenseHelper(db.Core);
                var request = helper.GetOfflineRequestFile(new ValidationData { CustomerCode = "C1", CustomerPassword = "secret", LocationCode = "L1" }, db.Core);
                string answer;
                using (var client = new System.Net.Http.HttpClient())
                    answer = client.PostAsync(LicenceAddress() + "offline", new System.Net.Http.StringContent(request)).Result.Content.ReadAsStringAsync().Result;
                try
                {
                    // The answer is wrapped as a UTF-8 stream in a one-element list, the form
                    // ValidateOfflineLicense takes uploaded files in.
                    helper.ValidateOfflineLicense(new System.Collections.Generic.List<System.IO.Stream> { new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(answer)) });
                    return new[] { "accepted", "", LicenseHelper.IsValid.ToString(), Sessions() };
                }
                catch (LicenseActivationFailedException e)
                {
                    return new[] { e.ServerResponse.ToString(), e.Message, LicenseHelper.IsValid.ToString(), Sessions() };
                }
            }

            public string[] CheckStoredLicence()
            {
                // Seeds a stored session for this machine: the hardware code and machine name come
                // from the running computer, and the password passes through Utils.Encrypt twice.
                db.Add("_as__LicenseWebSession", new
                {
                    CustomerCode = "C1",
                    CustomerPassword = Utils.Encrypt(Utils.Encrypt("secret")),
                    LocationCode = "L1",
                    ProductName = "Program",
                    HardwareCode = LicenseHelper.GetHardwareCode(),
                    ComputerName = Environment.MachineName
                });
                var helper = new LicenseHelper(db.Core);
                LicenseCheckFailedEventArgs failed = null;
                // The handler keeps the last reported failure; if none fires, failed stays null
                // and positions 0 and 1 come back null.
                helper.LicenseCheckFailedEvent += (s, a) => failed = a;

                helper.CheckLicense().GetAwaiter().GetResult();

                return new[] { failed?.Reason.ToString(), failed?.OnlineResponse, LicenseHelper.IsValid.ToString() };
            }

            public string[] LoginCheck()
            {
                var helper = new LicenseHelper(db.Core);
                LicenseCheckFailedEventArgs failed = null;
                helper.LicenseCheckFailedEvent += (s, a) => failed = a;

                helper.LoginCheckLicense().GetAwaiter().GetResult();

                return new[] { failed?.Reason.ToString(), LicenseHelper.IsValid.ToString(), Sessions() };
            }

            private string Sessions()
            {
                // Counts the session rows, for example "0" when none was written; Rows creates the
                // table empty if it was never touched.
                return db.Rows("_as__LicenseWebSession").Count.ToString();
            }
        }
    }
}
