/*
 * Enforces a product license using an encrypted license record stored in the database, online
 * checks against a license server, and an offline fallback that applies the limits recorded in
 * that record. Most entry points start with StartCheck, which blocks overlapping checks through
 * the static IsCurrentlyChecking flag and loads the record matching this product, hardware code
 * and machine name. They end with FinishCheck, which clears that flag and raises the success event
 * when the license is valid. Server calls post an encrypted packet and wait up to 20 seconds; a
 * successful reply is written back over the stored record. Validity is kept in the static IsValid,
 * so every instance shares the same result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lordenix;
using Lordenix.Data.Logging;
using Lordenix.Data.Logging.Interfaces;
using Lordenix.Helpers.Update.Models;
using LicenseV2Models.Enums;
using LicenseV2Models.Exceptions;
using LicenseV2Models.Helpers;
using LicenseV2Models.Models;
using Settings = LicenseV2Models.Models.Settings;
using LicenseV2ModuleApi.Models;
using LicenseV2ModuleApi.Tasks;
using Newtonsoft.Json;

namespace LicenseV2ModuleApi.Helpers
{
    /// <summary>
    ///     The main class of this API, handles the licensing logic.
    /// </summary>
    public class LicenseHelper
    {
        /// <summary>
        /// Raised on the instance that ran the check when a check ends in a rejection, or when
        /// neither a stored record nor any reusable validation data exists.
        /// </summary>
        public delegate void LicenseCheckFailedEventHandler(object sender, LicenseCheckFailedEventArgs args);

        public delegate void LicenseNearingExpirationEventHandler(object sender, LicenseNearingExpirationEventArgs args);

        /// <summary>
        /// Carries only the sender; handlers read IsValid or call GetLicenseInfo for details.
        /// </summary>
        public delegate void LicenseSuccessEventHandler(object sender);

        /// <summary>
        /// Supplies the log manager and the database access used to load, save and delete license
        /// records.
        /// </summary>
        private readonly LordenixCore _core;
        /// <summary>
        /// Optional HTTP handler handed to each ClientHelper created for a request; may be null.
        /// </summary>
        private readonly HttpMessageHandler _messageHandler;

        public LicenseHelper(LordenixCore core, HttpMessageHandler messageHandler = null)
        {
            _core = core;
            _messageHandler = messageHandler;
        }

        /// <summary>
        /// Static, so one result is shared by all instances; it changes only through SetValidation.
        /// </summary>
        public static bool IsValid { get; private set; }
        /// <summary>
        /// Set by StartCheck and ValidateLicense and cleared by ResetIsChecking; while it is true,
        /// StartCheck returns null so a second check exits without doing any work.
        /// </summary>
        public static bool IsCurrentlyChecking { get; private set; }

        /// <summary>
        /// Failure handlers are per instance, while success and near-expiration handlers are static
        /// and fire for checks run by any instance.
        /// </summary>
        public event LicenseCheckFailedEventHandler LicenseCheckFailedEvent;
        public static event LicenseSuccessEventHandler LicenseSuccessEvent;
        public static event LicenseNearingExpirationEventHandler LicenseNearingExpirationEvent;

        /// <summary>
        ///     Initiates the license checking. Logging for whoever is using this API is now enabled as well.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public virtual async Task Init()
        {
            // Installs a database logger only when none is configured, so an existing logger list
            // is left as is.
            if (!_core.LogManager.Loggers.Any())
                _core.LogManager.Loggers = new List<ILog> {new DatabaseLogger(_core)};
            // The periodic task is started before the first check is awaited.
            CheckLicenseTask.Start(_core);
            await LoginCheckLicense();
        }

        public void StartConcurrentUsersTask()
        {
            ConcurrentUsersCheckTask.Start(_core);
        }

        /// <summary>
        ///     Returns information regarding the current license currently in use.
        /// </summary>
        public LicenseInfo GetLicenseInfo(LordenixCore localCore = null)
        {
            // The license details come from the decrypted RawLicenseData packet, not from the
            // record's separate columns; the concurrent-user and database counts are measured now
            // rather than read from the stored data.
            var session = GetExistingLicenseWebSession();
            if (session != null)
            {
                var decrypted = JsonConvert.DeserializeObject<Packet>(Utils.Decrypt(session.RawLicenseData));
                return new LicenseInfo
                {
                    CustomerCode = decrypted.CustomerCode,
                    ProductName = decrypted.ProductName,
                    Modules = ModuleInfo.FromModuleDictionary(decrypted.Modules),
                    AllModules = ModuleInfo.FromModuleDictionary(decrypted.AllModules),
                    LastCheckDate = decrypted.LastCheckDate,
                    MaxCheckDays = decrypted.MaxCheckDays,
                    StartDate = decrypted.StartDate,
                    EndDate = decrypted.EndDate,
                    GeneralVersion = PropertyHelper.Properties["AppVersion"] as string,
                    DatabaseVersion = GetDatabaseVersion(localCore),
                    LocationCode = decrypted.LocationCode,
                    MaxUsers = decrypted.MaxUsers,
                    MaxConcurrentUsers = decrypted.MaxConcurrentUsers,
                    NumberOfConcurrentUsers = PacketHelper.GetNumberOfUserSessions(_core),
                    MaxDatabaseses = decrypted.MaxDatabaseses,
                    NumberOfDatabaseses = GetNumberOfDatabasesesOffline(decrypted)
                };
            }

            // An empty LicenseInfo means no matching record; IsLicensedForModule compares against
            // this value to detect that case.
            return new LicenseInfo();
        }

        /// <summary>
        /// Returns a list of currently active modules for the current license
        /// <remarks>You can check which modules are currently available or if your license has module restrictions by retrieving a list of active modules</remarks>
        /// </summary>
        public IEnumerable<ModuleInfo> GetActiveModules(LordenixCore localCore = null)
        {
            var session = GetExistingLicenseWebSession();
            // Decodes the stored packet the same way as GetLicenseInfo; with no matching record
            // the result is an empty sequence rather than null.
            return session == null ? Enumerable.Empty<ModuleInfo>() : ModuleInfo.FromModuleDictionary(JsonConvert.DeserializeObject<Packet>(Utils.Decrypt(session.RawLicenseData)).Modules);
        }

        /// <summary>
        ///     Activates this instance license
        /// </summary>
        /// <exception cref="EmptyActivationDataException">If activation data is not sent to the method.</exception>
        /// <exception cref="LicenseActivationFailedException">If something went wrong with the reply from the license server.</exception>
        /// <exception cref="NetworkException">If there is connectivity error between server and client.</exception>
        public async Task<bool> ValidateLicense(IValidationData activationData, LordenixCore localCore = null)
        {
            // Throws before the checking flag is touched, so a null argument leaves the flag
            // unchanged.
            if (activationData == null)
                throw new EmptyActivationDataException();

            // Sets the flag directly instead of going through StartCheck, so validation runs even
            // while another check is marked as in progress.
            IsCurrentlyChecking = true;
            var licenseSession = GetExistingLicenseWebSession();

            // A full activation is needed when nothing is stored or when the customer or location
            // differs from the stored record; for example, stored customer A and requested
            // customer B goes to ActivateLicense.
            if (licenseSession == null || licenseSession.CustomerCode != activationData.CustomerCode ||
                licenseSession.LocationCode != activationData.LocationCode)
            {
                var res = await ActivateLicense(activationData, localCore);
                // The old record is deleted only when activation returned true, so after a failed
                // activation the previous record is still the one found by later lookups.
                if (licenseSession != null && res)
                    licenseSession.Delete();
                FinishCheck(false);
                return res;
            }

            try
            {
                // With the same customer and location, the stored record is checked online, and
                // the packet is built using the caller's activation data.
                var response = await CheckLicenseOnline(licenseSession, false, activationData, null, localCore);
                // The flag is cleared before the reply is inspected, so it is also cleared on the
                // path that throws below.
                FinishCheck(false);

                // Either active response passes. The method returns IsValid, which
                // CheckLicenseOnline sets to true only for ActiveNoStoredSettings, so a plain
                // Active reply passes here but returns false.
                if (response.Response != Response.Active && response.Response != Response.ActiveNoStoredSettings)
                {
                    // A blocked or revoked reply deletes the stored record before the exception is
                    // thrown.
                    CheckSessionDelete(licenseSession, response.Response);
                    _core.LogManager.Write(response.ToString(), "Negative response from server");

                    // The exception text prefers the server's phrase and falls back to the enum
                    // name of the response.
                    var text = string.Empty;
                    if (string.IsNullOrWhiteSpace(response.ResponsePhrase))
                        text = response.Response.ToString();
                    else
                        text = response.ResponsePhrase;

                    throw new LicenseActivationFailedException("Something went wrong while activating the license: " + text)
                    {
                        ServerResponse = response.Response
                    };
                }

                return IsValid;
            }
            catch (HttpRequestException)
            {
                // Transport failures clear the checking flag and are reported as NetworkException.
                FinishCheck(false); ;
                throw new NetworkException();
            }
        }

        public async Task LoginCheckLicense()
        {
            // A null session means another check is running, or no record exists; in that case
            // StartCheck has already raised the failure event or started validation.
            var session = await StartCheck();
            if (session == null)
            {
                return;
            }
            // The offline check runs first; when it passes, no network call is made at this login.
            var offlineResult = CheckLicenseOffline(session, out var errStr);
            if (offlineResult != Response.ActiveNoStoredSettings)
            {
                // Only when the offline rules fail does the server get a chance to confirm the
                // license, and its success also rewrites the stored record.
                Packet response = await CheckLicenseOnline(session, false);
                if (response.Response != Response.ActiveNoStoredSettings)
                {
                    CheckSessionDelete(session, response.Response);
                    FinishCheck(false);
                    LicenseCheckFailedEvent?.Invoke(this,
                        new LicenseCheckFailedEventArgs
                        {
                            Reason = LicenseCheckFailedEventArgs.ERreason.CheckError,
                            OnlineResponse = response.ResponsePhrase,
                            OfflineResponse = errStr
                        });
                    return;
                }
            }
            // Passing true skips CheckLicenseTask.Reset in FinishCheck.
            FinishCheck(true);
        }

        /// <summary>
        ///     Checks the license for validity.
        /// </summary>
        public async Task CheckLicense(bool periodicalCheck = true, string frontendVersion = null)
        {
            // Unlike the login check, this one asks the server first and uses the offline rules
            // only when the server cannot be reached.
            var session = await StartCheck();
            if (session == null)
            {
                return;
            }

            var result = await CheckLicenseOnline(session, periodicalCheck, null, frontendVersion);
            // A non-success HTTP status becomes ServerConnectionError, and the 20-second timeout
            // becomes ServerNoReply; any other rejection is final and skips the offline fallback.
            if (result.Response == Response.ServerConnectionError || result.Response == Response.ServerNoReply)
            {
                // If the server is unreachable, the license stays valid as long as the stored
                // limits still hold.
                var offlineResult = CheckLicenseOffline(session, out var offlineResText);
                if (offlineResult != Response.ActiveNoStoredSettings)
                {
                    CheckSessionDelete(session, offlineResult);
                    FinishCheck(periodicalCheck);
                    LicenseCheckFailedEvent?.Invoke(this,
                        new LicenseCheckFailedEventArgs
                        {
                            Reason = LicenseCheckFailedEventArgs.ERreason.CheckError,
                            OnlineResponse = result.ResponsePhrase,
                            OfflineResponse = offlineResText
                        });
                }

                FinishCheck(periodicalCheck);
                return;
            }

            // Any reply other than ActiveNoStoredSettings counts as a rejection, and blocked or
            // revoked replies also remove the stored record.
            if (result.Response != Response.ActiveNoStoredSettings)
            {
                CheckSessionDelete(session, result.Response);
                FinishCheck(periodicalCheck);
                LicenseCheckFailedEvent?.Invoke(this,
                    new LicenseCheckFailedEventArgs
                        {Reason = LicenseCheckFailedEventArgs.ERreason.CheckError, OnlineResponse = result.ResponsePhrase});
                return;
            }
            FinishCheck(periodicalCheck);
        }

        public async Task<LicenseInfo> RefreshLicense(string frontendVersion = null, LordenixCore localCore = null)
        {
            var session = await StartCheck();
            if (session == null)
            {
                // With no session, because a check is running or no record exists, cached details
                // are returned only while IsValid holds; otherwise an empty LicenseInfo is
                // returned.
                return IsValid ? GetLicenseInfo(null) : new LicenseInfo();
            }
            var result = await CheckLicenseOnline(session, false, null, frontendVersion, localCore);
            // A rejection raises the failure event, but the stored record is not deleted here, so
            // the details returned below still come from it.
            if (result.Response != Response.ActiveNoStoredSettings)
            {
                FinishCheck(false);
                LicenseCheckFailedEvent?.Invoke(this,
                    new LicenseCheckFailedEventArgs
                        {Reason = LicenseCheckFailedEventArgs.ERreason.CheckError, OnlineResponse = result.ResponsePhrase});
            }

            FinishCheck(false);
            // localCore is used only to read the database version.
            return GetLicenseInfo(localCore);
        }

        public async Task CheckConcurrentUsers()
        {
            var session = await StartCheck();
            if (session == null)
            {
                return;
            }
            // The limit comes from the stored packet, and the live count comes from the current
            // user sessions.
            var decrypted = JsonConvert.DeserializeObject<Packet>(Utils.Decrypt(session.RawLicenseData));
            var currConcurrentUsers = PacketHelper.GetNumberOfUserSessions(_core);
            // -1 means no limit. For example, with a limit of 5 and 6 sessions, the server is
            // asked; with 6 sessions and -1, nothing is checked.
            if (currConcurrentUsers > decrypted.MaxConcurrentUsers && decrypted.MaxConcurrentUsers != -1)
            {
                var result = await CheckLicenseOnline(session, false);
                if (result.Response != Response.ActiveNoStoredSettings)
                {
                    FinishCheck(false);
                    LicenseCheckFailedEvent?.Invoke(this,
                        new LicenseCheckFailedEventArgs
                            {Reason = LicenseCheckFailedEventArgs.ERreason.CheckError, OnlineResponse = result.ResponsePhrase});
                }

                FinishCheck(false);
            }

            // When under the limit, only the flag is cleared, so no success event is raised and
            // CheckLicenseTask.Reset is not called.
            ResetIsChecking();
        }

        private async Task<bool> ActivateLicense(IValidationData activationData, LordenixCore localCore = null)
        {
            var packetHelper = new PacketHelper(_core);
            // The request packet is built from the caller's activation data instead of a stored
            // record.
            var packet = packetHelper.LoadFrom(activationData, localCore);
            var cts = new CancellationTokenSource();
            var ct = cts.Token;
            // The packet is turned into a string and encrypted, and that encrypted string is
            // JSON-serialized again, so the body is a JSON string literal.
            var serialised = JsonConvert.SerializeObject(Utils.Encrypt(Utils.GetStringFromObject(packet)));
            try
            {
                using (var client = new ClientHelper(packet, _messageHandler))
                {
                    var requestTask = client.PostData(Settings.NetworkSettings.PostUrl, serialised, ct);
                    // Races the request against a 20000 ms delay that shares the same token;
                    // whichever task finishes first decides between the reply path and the timeout
                    // path.
                    var task = await Task.WhenAny(requestTask, Task.Delay(20000, ct));
                    if (task == requestTask)
                    {
                        var respMsg = await requestTask;
                        // A non-success status marks the license invalid and throws
                        // HttpRequestException, which the handler below turns into
                        // NetworkException.
                        if (!respMsg.IsSuccessStatusCode)
                        {
                            SetValidation(false);
                            throw new HttpRequestException("Request to License server failed");
                        }

                        // Decoding mirrors the request: the body is parsed as JSON, its string
                        // form is decrypted, and the result is deserialized into a Packet.
                        var resultPacket =
                            JsonConvert.DeserializeObject<Packet>(
                                Utils.Decrypt(JsonConvert.DeserializeObject(await respMsg.Content.ReadAsStringAsync()
                                    .ConfigureAwait(false))
                                    .ToString()));
                        // Activation accepts only Response.Active; online checks instead require
                        // ActiveNoStoredSettings.
                        if (resultPacket == null || resultPacket.Response != Response.Active)
                        {
                            // SetFailMsg logs the reply, marks the license invalid and throws
                            // LicenseActivationFailedException.
                            SetFailMsg(resultPacket);
                            return false;
                        }

                        // The new record stores the customer password and the whole reply
                        // encrypted; its proxy settings come from the caller's activation data,
                        // not from the reply.
                        var session = new LicenseWebSession(_core)
                        {
                            LicenseCode = resultPacket.LicenseCode,
                            CustomerCode = resultPacket.CustomerCode,
                            CustomerPassword = Utils.Encrypt(resultPacket.CustomerPassword),
                            LocationCode = resultPacket.LocationCode,
                            ProductCode = resultPacket.ProductCode,
                            ProductName = resultPacket.ProductName,
                            ModuleCodes = string.Join(";", resultPacket.Modules.Keys),
                            ModuleNames = string.Join(";", resultPacket.Modules.Values),
                            FrontendVersion = resultPacket.FrontendVersion,
                            HardwareCode = resultPacket.HardwareCode,
                            ComputerName = resultPacket.ComputerName,
                            RawLicenseData = Utils.Encrypt(JsonConvert.SerializeObject(resultPacket)),
                            ProxyIp = activationData.ProxyIp,
                            ProxyPort = activationData.ProxyPort,
                            ProxyUsername = activationData.ProxyUsername,
                            ProxyPassword =
                                activationData.ProxyPassword == null ? null : Utils.Encrypt(activationData.ProxyPassword)
                        };
                        session.Save(false);
                        SetValidation(true);

                        // Warns when EndDate falls within 30 days of local time; for example, an
                        // end date 20 days away raises the event, while 40 days away does not.
                        if (resultPacket.EndDate < DateTime.Now.AddDays(30))
                            LicenseNearingExpirationEvent?.Invoke(this,
                                new LicenseNearingExpirationEventArgs
                                    {ExpirationDate = resultPacket.EndDate});
                        return true;
                    }

                    _core.LogManager.Write("Time out has occured", "Time out");
                    // Cancelling the token stops the delay and is passed to PostData before the
                    // timeout is reported.
                    cts.Cancel();
                    SetValidation(false);
                    // TimeoutException is not an HttpRequestException, so it reaches the caller
                    // unchanged rather than as NetworkException.
                    throw new TimeoutException("Time out has occured");
                }
            }
            catch (HttpRequestException)
            {
                SetValidation(false);
                throw new NetworkException();
            }
        }

        private void SetFailMsg(IPacket resultPacket)
        {
            // The null-conditional makes the log text null when no packet came back.
            _core.LogManager.Write(resultPacket?.Response.ToString(), "Negative response from server");
            SetValidation(false);
            var errStr = string.Empty;
            // The message falls back from a missing packet to the response name, and then to the
            // server's phrase when one is given.
            if (resultPacket == null)
            {
                errStr = "Reason unknown.";
            }
            else if (string.IsNullOrWhiteSpace(resultPacket.ResponsePhrase))
            {
                errStr = resultPacket.Response.ToString();
            }
            else
            {
                errStr = resultPacket.ResponsePhrase;
            }
            throw new LicenseActivationFailedException("Something went wrong while activating the license: " + errStr)
            {
                ServerResponse = resultPacket?.Response ?? Response.ServerConnectionError
            };
        }

        /// <summary>
        /// Unlike ActivateLicense, this method reports failures as status packets instead of
        /// throwing: ServerConnectionError for a bad HTTP status, ServerNoReply for a timeout, and
        /// Unknown for an empty reply.
        /// </summary>
        private async Task<Packet> CheckLicenseOnline(LicenseWebSession licenseSession, bool periodicalCheck,
            IValidationData validationData = null, string frontendVersion = null, LordenixCore localCore = null)
        {
            var packet = new PacketHelper(_core).LoadFrom(licenseSession, validationData, frontendVersion, localCore);
            // Tells the server whether this request comes from the periodic task or from an
            // on-demand check.
            packet.PeriodicalCheck = periodicalCheck;
            var cts = new CancellationTokenSource();
            var ct = cts.Token;
            var serialised = JsonConvert.SerializeObject(Utils.Encrypt(Utils.GetStringFromObject(packet)));
            using (var client = new ClientHelper(packet, _messageHandler))
            {
                var requestTask = client.PostData(Settings.NetworkSettings.CheckUrl, serialised, ct);
                var time = 20 * 1000;
                var task = await Task.WhenAny(requestTask, Task.Delay(time, ct));
                if (task == requestTask)
                {
                    var respMsg = await requestTask;
                    if (!respMsg.IsSuccessStatusCode)
                    {
                        // IsValid is left untouched here, so the caller's offline fallback decides
                        // the outcome.
                        return new Packet { Response = Response.ServerConnectionError };
                    }

                    var resultPacket =
                        JsonConvert.DeserializeObject<Packet>(
                            Utils.Decrypt(JsonConvert.DeserializeObject(await respMsg.Content.ReadAsStringAsync()
                                .ConfigureAwait(false))
                                .ToString()));
                    // Only ActiveNoStoredSettings counts as success; a null reply is replaced by
                    // an Unknown packet so callers can always read Response.
                    if (resultPacket == null || resultPacket.Response != Response.ActiveNoStoredSettings)
                    {
                        _core.LogManager.Write(resultPacket?.Response.ToString(),
                            "Negative response from server");
                        SetValidation(false);
                        return resultPacket ?? new Packet { Response = Response.Unknown };
                    }

                    // Successful ping to license server.
                    if (resultPacket.EndDate < DateTime.Now.AddDays(30))
                        LicenseNearingExpirationEvent?.Invoke(this,
                            new LicenseNearingExpirationEventArgs
                                {ExpirationDate = resultPacket.EndDate});
                    // On success, every stored field is refreshed from the reply, including the
                    // encrypted raw packet that offline checks and GetLicenseInfo read later.
                    licenseSession.LicenseCode = resultPacket.LicenseCode;
                    licenseSession.CustomerCode = resultPacket.CustomerCode;
                    licenseSession.CustomerPassword = Utils.Encrypt(resultPacket.CustomerPassword);
                    licenseSession.LocationCode = resultPacket.LocationCode;
                    licenseSession.ProductCode = resultPacket.ProductCode;
                    licenseSession.ProductName = resultPacket.ProductName;
                    licenseSession.ModuleCodes = string.Join(";", resultPacket.Modules.Keys);
                    licenseSession.ModuleNames = string.Join(";", resultPacket.Modules.Values);
                    licenseSession.FrontendVersion = resultPacket.FrontendVersion;
                    licenseSession.HardwareCode = resultPacket.HardwareCode;
                    licenseSession.ComputerName = resultPacket.ComputerName;
                    licenseSession.RawLicenseData = Utils.Encrypt(JsonConvert.SerializeObject(resultPacket));
                    // Here the proxy settings are taken from the server reply, unlike activation,
                    // which takes them from the caller.
                    licenseSession.ProxyIp = resultPacket.ProxyIp;
                    licenseSession.ProxyPort = resultPacket.ProxyPort;
                    licenseSession.ProxyUsername = resultPacket.ProxyUsername;
                    licenseSession.ProxyPassword =
                        resultPacket.ProxyPassword == null ? null : Utils.Encrypt(licenseSession.ProxyPassword);

                    // The record is saved before IsValid is set, so success handlers see the
                    // updated data.
                    licenseSession.Save(false);
                    SetValidation(true);

                    return resultPacket;
                }

                _core.LogManager.Write("Time out has occured", "Time out");
                cts.Cancel();
                // A timeout marks the license invalid and returns ServerNoReply, which
                // CheckLicense treats as a reason to try the offline rules.
                SetValidation(false);
                return new Packet { Response = Response.ServerNoReply };
            }
        }

        /// <summary>
        ///     Checks the license if it is valid offline.
        /// </summary>
        private Response CheckLicenseOffline(LicenseWebSession licenseSession, out string message)
        {
            message = "";
            var msgBd = new StringBuilder();
            // Starts at zero and collects failed rules as OR-ed flags; zero at the end means every
            // rule passed.
            var response = default(Response);
            var decryptedData =
                JsonConvert.DeserializeObject<Packet>(Utils.Decrypt(licenseSession.RawLicenseData));
            // The stored packet must itself record an active response, or the check stops at once
            // with ExpiredData.
            if (decryptedData == null || (decryptedData.Response != Response.Active && decryptedData.Response != Response.ActiveNoStoredSettings))
            {
                SetValidation(false);
                message = EnumHelper.ResponseString(Response.ExpiredData, decryptedData);
                return Response.ExpiredData;
            }

            var endDate = decryptedData.EndDate;
            var lastCheckDate = decryptedData.LastCheckDate;
            // Stored dates are compared with UTC time.
            var currentDate = DateTime.UtcNow;
            var maxCheckDays = decryptedData.MaxCheckDays;

            if (currentDate > endDate)
            {
                msgBd.AppendLine(EnumHelper.ResponseString(Response.LicenseExpired, decryptedData));
                response |= Response.LicenseExpired;
            }

            // For example, with a last check 10 days ago and MaxCheckDays of 7,
            // TooLongSinceLastCheck is set.
            if (currentDate > lastCheckDate.AddDays(maxCheckDays))
            {
                msgBd.AppendLine(EnumHelper.ResponseString(Response.TooLongSinceLastCheck, decryptedData));
                response |= Response.TooLongSinceLastCheck;
            }

            // If the clock reads more than one day before the last check, the raw data is
            // overwritten with a plain message and saved, so the record no longer holds the
            // license packet.
            if (currentDate < lastCheckDate.AddDays(-1))
            {
                licenseSession.RawLicenseData = "License was tampered with, so its deleted";
                licenseSession.Save(false);
                msgBd.AppendLine("License was tampered with, so its deleted");
                response |= Response.ExpiredData;
            }

            var currUsers = new PacketHelper(_core).GetNumberOfUsers();
            // -1 means unlimited; the measured count is copied into the packet so ResponseString
            // can include it in the message.
            if (currUsers > decryptedData.MaxUsers && decryptedData.MaxUsers != -1)
            {
                decryptedData.NumberOfUsers = currUsers;
                msgBd.AppendLine(EnumHelper.ResponseString(Response.TooManyUsers, decryptedData));
                response |= Response.TooManyUsers;
            }

            var currConcurrentUsers = PacketHelper.GetNumberOfUserSessions(_core);
            if (currConcurrentUsers > decryptedData.MaxConcurrentUsers && decryptedData.MaxConcurrentUsers != -1)
            {
                decryptedData.NumberOfConcurrentUsers = currConcurrentUsers;
                msgBd.AppendLine(EnumHelper.ResponseString(Response.TooManyConcurrent,
                    decryptedData));
                response |= Response.TooManyConcurrent;
            }

            // Database rules add their own flags and message lines to the same accumulators.
            CheckDBOffline(ref msgBd, ref response, ref decryptedData);

            if (response == 0)
            {
                // The expiry warning uses local time, while the rule checks above use UTC.
                if (decryptedData.EndDate < DateTime.Now.AddDays(30))
                    LicenseNearingExpirationEvent?.Invoke(this,
                        new LicenseNearingExpirationEventArgs
                            {ExpirationDate = decryptedData.EndDate});
                SetValidation(true);
                message = EnumHelper.ResponseString(Response.ActiveNoStoredSettings, decryptedData);
                return Response.ActiveNoStoredSettings;
            }

            // On failure, the message holds one line for each failed rule, and the combined flags
            // are returned.
            SetValidation(false);
            message = msgBd.ToString();
            return response;
        }

        private int GetNumberOfDatabasesesOffline(IPacket packet)
        {
            // When previously recorded databases are ignored, only the databases found now are
            // counted.
            if (PacketHelper.IgnorePreviousDbsOnCheck)
            {
                var currentDBInfo = PacketHelper.GetDatabaseInformations(_core);
                return currentDBInfo.Count();
            }
            var savedDBInfo = packet.DatabaseInformations;
            // Otherwise, the count is the saved databases plus any current database whose server
            // and name match no saved entry. For example, saved S/A and S/B with current S/A and
            // S/C gives 2 + 1 = 3.
            var newDbInfo = PacketHelper.GetDatabaseInformations(_core)
                .Where(x => savedDBInfo.All(dbc => dbc.Server != x.Server || dbc.Name != x.Name));
            return savedDBInfo.Count() + newDbInfo.Count();
        }

        private void CheckDBOffline(ref StringBuilder msgBd, ref Response response, ref Packet decryptedData)
        {
            var currentDBInfo = PacketHelper.GetDatabaseInformations(_core);
            var savedDBInfo = decryptedData.DatabaseInformations;

            // A current database whose server and name pair is not in the saved list sets
            // NewDatabases and returns, so the count limit is not checked in that case.
            if (currentDBInfo.Where(x => savedDBInfo.All(dbc => dbc.Server != x.Server || dbc.Name != x.Name))
                .Any())
            {
                msgBd.AppendLine(EnumHelper.ResponseString(Response.NewDatabases, decryptedData));
                response |= Response.NewDatabases;
                return;
            }

            // -1 means no limit on databases.
            if (decryptedData.MaxDatabaseses == -1) return;
            var count = PacketHelper.IgnorePreviousDbsOnCheck ? 
                PacketHelper.GetDatabaseInformations(_core).Count()
                : decryptedData.DatabaseInformations.Count();
            // For example, three counted databases with MaxDatabaseses of 2 sets
            // TooManyDatabaseses, while two passes.
            if (count <= decryptedData.MaxDatabaseses) return;
            msgBd.AppendLine(EnumHelper.ResponseString(Response.TooManyDatabaseses, decryptedData));
            response |= Response.TooManyDatabaseses;
        }

        private async Task<LicenseWebSession> StartCheck()
        {
            // Returning null makes every caller stop, so a check that overlaps a running one does
            // nothing.
            if (IsCurrentlyChecking)
            {
                return null;
            }
            IsCurrentlyChecking = true;
            var licenseSession = GetExistingLicenseWebSession();
            if (licenseSession == null)
            {
                // Looks for any record of this product regardless of hardware or machine, so its
                // customer data can be used to activate this machine.
                var validationData = GetValidationData();
                if (validationData == null)
                {
                    SetValidation(false);
                    FinishCheck(false);
                    LicenseCheckFailedEvent?.Invoke(this,
                        new LicenseCheckFailedEventArgs
                            {Reason = LicenseCheckFailedEventArgs.ERreason.LicenseWebSessionMissing});
                }
                else
                    await ValidateLicense(validationData);

                return null;
            }

            return licenseSession;
        }

        private void FinishCheck(bool periodicalCheck)
        {
            // The flag is cleared on every path, but the success event is raised only while
            // IsValid is true.
            ResetIsChecking();
            if (!IsValid) return;
            if (!periodicalCheck)
                CheckLicenseTask.Reset();
            LicenseSuccessEvent?.Invoke(this);
        }

        private static void CheckSessionDelete(LicenseWebSession session, Response response)
        {
            // The response may combine flags, so HasFlag deletes the record when any of the three
            // is present.
            if (response.HasFlag(Response.LicenseBlocked) || response.HasFlag(Response.LocationBlocked) || response.HasFlag(Response.Revoked))
                session.Delete();
        }

        internal static void SetValidation(bool valid)
        {
            IsValid = valid;
        }

        /// <summary>
        ///     Retrieves any license web sessions currently stored in the database.
        /// </summary>
        internal LicenseWebSession GetExistingLicenseWebSession()
        {
            try
            {
                // Loads all records and returns the first one whose product name, hardware code
                // and machine name all match this process; any failure is wrapped in
                // RetrieveWebSessionFailedException.
                return new LicenseWebSession(_core).GetList<LicenseWebSession>()
                    .FirstOrDefault(s => s.ProductName == PropertyHelper.Properties["ProductName"] as string &&
                                         s.HardwareCode == GetHardwareCode() &&
                                         s.ComputerName == Environment.MachineName);
            }
            catch (Exception ex)
            {
                throw new RetrieveWebSessionFailedException("Error retrieving WebSession", ex);
            }
        }

        private ValidationData GetValidationData()
        {
            try
            {
                var session = new LicenseWebSession(_core).GetList<LicenseWebSession>()
                    .FirstOrDefault(s => s.ProductName == PropertyHelper.Properties["ProductName"] as string);
                if (session == null)
                    return null;
                return new ValidationData
                {
                    FrontendVersion = session.FrontendVersion,
                    LocationCode = session.LocationCode,
                    CustomerCode = session.CustomerCode,
                    CustomerPassword = Utils.Decrypt(Utils.Decrypt(session.CustomerPassword)),
                    ProxyIp = session.ProxyIp,
                    ProxyPort = session.ProxyPort,
                    ProxyUsername = session.ProxyUsername,
                    ProxyPassword = session.ProxyPassword
                };
            }
            catch (Exception ex)
            {
                throw new RetrieveWebSessionFailedException("Error retrieving WebSession", ex);
            }
        }

        /// <summary>
        ///     Checks wether or not the current license contains the license for the module defined by the module code.
        /// </summary>
        /// <param name="moduleCode">Module Code to check.</param>
        public bool IsLicensedForModule(string moduleCode)
        {
            // Rejects null, empty or blank codes first, then any code that contains whitespace
            // anywhere.
            if (string.IsNullOrWhiteSpace(moduleCode)) throw new ArgumentException("Module code cannot be null or only be whitespaces!", nameof(moduleCode));
            if (moduleCode.Any(Char.IsWhiteSpace)) throw new ArgumentException("Module code cannot contain any whitespaces!", nameof(moduleCode));
            var licenseInfo = GetLicenseInfo();
            if (licenseInfo.Equals(new LicenseInfo()))
                // if license info is empty then this license helper has no license at all
                return false;
            // string.Equals compares ordinally, so module codes must match exactly, including
            // case.
            return licenseInfo.Modules.Any(x => x.Code.Equals(moduleCode));
        }

        /// <summary>
        ///     Checks wether or not the current license contains the license for the module defined by the module code.
        ///         <para></para>
        ///         Unlike <see cref="IsLicensedForModule" />, this method will throw an <see cref="InvalidLicenseException" /> if no license is found.
        /// </summary>
        /// <param name="moduleCode">Module Code to check.</param>
        public void CheckLicenseForModuleOrThrow(string moduleCode)
        {
            if (!IsLicensedForModule(moduleCode)) throw new InvalidLicenseException("You do not have license for module: " + moduleCode);
        }


        /// <summary>
        ///     Returns the Processor ID on this system.
        /// </summary>
        public static string GetHardwareCode()
        {
            // Mono has no WMI (its searcher throws NotImplementedException); there the machine id
            // the system keeps, else the machine name, stands for the processor id.
            if (Type.GetType("Mono.Runtime") != null) return System.IO.File.Exists("/etc/machine-id") ? System.IO.File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            // On other runtimes, WMI is queried, and the ProcessorId of the first processor
            // returned is used.
            var query = new ManagementObjectSearcher("Select ProcessorId From Win32_processor");
            var uniqueProcessorID =
                query.Get().OfType<ManagementObject>().FirstOrDefault()["ProcessorId"].ToString();
            return uniqueProcessorID;
        }

        internal string GetDatabaseVersion(LordenixCore localCore = null)
        {
            // A DatabaseVersion property takes precedence over the update settings.
            if (PropertyHelper.Properties.ContainsKey("DatabaseVersion"))
                return PropertyHelper.Properties["DatabaseVersion"] as string;
            try
            {
                // Reads from localCore when given, otherwise from the instance core; any failure
                // while loading yields an empty string.
                var updateManagerSettings = new UpdateManagerSettings(localCore ?? _core);
                updateManagerSettings.Load();
                return updateManagerSettings.DatabaseVersion.ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Public and static, so code outside the check methods can clear the flag shared by all
        /// instances.
        /// </summary>
        public static void ResetIsChecking()
        {
            IsCurrentlyChecking = false;
        }
    }
}
