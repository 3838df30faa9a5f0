/*
 * Checks concurrent users every three minutes on a repeating timer, creating a new LicenseHelper
 * for each tick with the core passed to Start. Stop disposes the timer, and Reset replaces it.
 */
using Lordenix;
using LicenseV2ModuleApi.Helpers;
using System;
using System.Timers;

namespace LicenseV2ModuleApi.Tasks
{
    internal static class ConcurrentUsersCheckTask
    {
        private static Timer _timer;
        private static LordenixCore _core;

        public static void Start(LordenixCore core)
        {
            _core = core;

            _timer = new Timer() { AutoReset = true, Interval = TimeSpan.FromMinutes(3).TotalMilliseconds };
            _timer.Elapsed += Timer_Elapsed;
            _timer.Start();
        }

        /// <summary>
        /// There is no in-progress guard here, so a tick can start while an earlier check is still
        /// awaiting.
        /// </summary>
        private static async void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var helper = new LicenseHelper(_core);
            await helper.CheckConcurrentUsers();
        }

        public static void Stop()
        {
            _timer.Stop();
            _timer.Dispose();
        }

        public static void Reset()
        {
            if (_timer == null)
                return;

            Stop();
            Start(_core);
        }
    }
}
