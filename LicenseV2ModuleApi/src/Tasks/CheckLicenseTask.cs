/*
 * Runs a license check once a day on a repeating timer and skips a tick while another check is in
 * progress. The timer can be stopped, or restarted with the same core.
 */
using Lordenix;
using LicenseV2ModuleApi.Helpers;
using System;
using System.Timers;

namespace LicenseV2ModuleApi.Tasks
{
    internal static class CheckLicenseTask
    {
        private static Timer _timer;
        private static LordenixCore _core;

        public static void Start(LordenixCore core)
        {
            _core = core;

            _timer = new Timer() { AutoReset = true, Interval = TimeSpan.FromDays(1).TotalMilliseconds };
            _timer.Elapsed += Timer_Elapsed;
            _timer.Start();
        }

        private static async void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!LicenseHelper.IsCurrentlyChecking)
            {
                var helper = new LicenseHelper(_core);
                await helper.CheckLicense(periodicalCheck: true);
            }
        }

        public static void Stop()
        {
            _timer.Stop();
            _timer.Dispose();
        }

        /// <summary>
        /// Does nothing before the first Start. Otherwise it replaces the timer, so the next check
        /// comes a full day after the reset.
        /// </summary>
        public static void Reset()
        {
            if (_timer == null)
                return;

            Stop();
            Start(_core);
        }
    }
}
