/*
 * Runs a database validation stored procedure on a background task and lets concurrent callers
 * share one run. Under a lock, each caller records its thread id in a static listener list and
 * starts the shared task if none exists. It then waits outside the lock and unregisters
 * afterwards. Once the task is complete and no listener remains, the task is cleared so the next
 * call starts a fresh run.
 */
namespace BudgetModule.BLL.Helpers
{
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	using Lordenix;

	using Lordenix.Helpers.Update.Models;

	[ExcludeFromCodeCoverage]
	public class DatabaseValidationHelper
	{
		private readonly LordenixCore Core;
		private static Task<DataTable> ValidationTask;
		private static List<int> Listeners;
		private static readonly object SyncRoot = new object();

		public DatabaseValidationHelper(LordenixCore core)
		{
			Core = core;
		}

		public DataTable GetValidationResults()
		{
			var updateSettings = new UpdateManagerSettings(Core);
			updateSettings.Load();
			return RunValidationResultsAsync(Core, updateSettings.DatabaseVersion);
		}

		public DataTable CheckDatabaseIsUpToDate(int databaseVersion)
		{
			var updateSettings = new UpdateManagerSettings(Core);
			updateSettings.Load();
			// An empty table means the stored version equals the caller's. Otherwise validation
			// runs with the stored version, not the argument.
			return updateSettings.DatabaseVersion == databaseVersion ? new DataTable() 
				: RunValidationResultsAsync(Core, updateSettings.DatabaseVersion);
		}

		private static DataTable RunValidationResultsAsync(LordenixCore core, int databaseVersion)
		{
			Task<DataTable> task;
			lock (SyncRoot)
			{
				if (Listeners == null)
				{
					Listeners = new List<int>();
				}
				Listeners.Add(Thread.CurrentThread.ManagedThreadId);
				// A caller arriving while a task already exists receives that task's result,
				// computed with the core and version of the caller that started it.
				CheckCreateTask(core, databaseVersion);
				task = ValidationTask;
			}
			try
			{
				// If the procedure throws, WaitAll rethrows inside an AggregateException, and the
				// finally block still unregisters this thread.
				Task.WaitAll(task);
				return task.Result;
			}
			finally
			{
				lock (SyncRoot)
				{
					Listeners.Remove(Thread.CurrentThread.ManagedThreadId);
					CleanupTask();
				}
			}
		}

		private static void CheckCreateTask(LordenixCore core, int databaseVersion)
		{
			if (ValidationTask == null)
			{
				ValidationTask = new Task<DataTable>(() =>
				{
					return RunDatabaseValidation(core, databaseVersion);
				});
				ValidationTask.Start();
			}
		}

		private static void CleanupTask()
		{
			// A faulted task also counts as completed, so a failed run is discarded once its last
			// waiter leaves.
			if (ValidationTask != null && ValidationTask.IsCompleted && !Listeners.Any())
			{
				ValidationTask = null;
			}
		}

        private static DataTable RunDatabaseValidation(LordenixCore core, int databaseVersion)
		{
		    // Stored versions below 20 use the 6_1 procedure; all others use 6_2.
		    return databaseVersion < 20 ? 
                core.Database.FillTable("EXEC _as_DORDERA_ValidateDatabase6_1") : 
                core.Database.FillTable("EXEC _as_DORDERA_ValidateDatabase6_2");
		}
	}
}
