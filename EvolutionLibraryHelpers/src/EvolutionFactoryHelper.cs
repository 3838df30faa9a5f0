/*
 * Hands out the IEvolutionFactory that matches the current Evolution version. GetFactory fills a
 * factory cache from the module path, picks the factory by major and minor version, runs its
 * Initialize when the version changes, and on every call points its database context at the common
 * connection registered for that version and the current core's business database. SetModulePath,
 * AddEvolutionCommonConnectionString and EvolutionCoreProvider.CoreFetcher must be set before
 * GetFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix;
using Lordenix.Data.Databases.MSSQL;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Factories;
using EvolutionLibrary.Contracts.Helpers;

namespace EvolutionLibrary.Helpers
{
	public static class EvolutionFactoryHelper
	{
		/// <summary>
		/// Compared by value with the current version, so Initialize runs again whenever the
		/// version differs from the one in the previous call.
		/// </summary>
		public static Version LastInitializedVersion { get; private set; }

		/// <summary>
		/// Keyed by full version, but every lookup matches only major and minor.
		/// </summary>
		private static Dictionary<Version, IEvolutionFactory> FactoryCache { get; set; }

		private static Dictionary<Version, SqlDatabaseConnection> CommonConnections { get; set; }

		private static string ModulePath { get; set; }

		static EvolutionFactoryHelper()
		{
			FactoryCache = new Dictionary<Version, IEvolutionFactory>();
			CommonConnections = new Dictionary<Version, SqlDatabaseConnection>();
		}

		public static void SetModulePath(string modulePath)
		{
			if (string.IsNullOrWhiteSpace(modulePath))
			{
				throw new NotSupportedException("Module path is empty.");
			}

			ModulePath = modulePath;
		}

		public static void AddEvolutionCommonConnectionString(Version version, string connectionString)
		{
			// Only major and minor count, so registering 10.2.0 after 10.2.5 is ignored and the
			// first string for a major.minor is kept.
			var found = CommonConnections.Any(x => x.Key.Major == version.Major && x.Key.Minor == version.Minor);
			if (found)
			{
				return;
			}

			var connection = SqlDatabaseConnection.GetFromConnectionString(connectionString);
			CommonConnections.Add(version, connection);
		}

		public static IEvolutionFactory GetFactory()
		{
			// FillCache runs before the CoreFetcher check, so the first call loads assemblies even
			// if the check then throws.
			FillCache();
			CheckCoreProvider();

			var version = EvolutionHelper.GetCurrentVersion();

			var factory = FactoryCache
				.Where(x => x.Key.Major == version.Major && x.Key.Minor == version.Minor)
				.Select(x => x.Value)
				.FirstOrDefault();

			if (factory == null)
			{
				throw new NotImplementedException("Evolution version not implemented or loaded!");
			}

			if (LastInitializedVersion != version)
			{
				factory.GetInitializationService().Initialize();
				LastInitializedVersion = version;
			}

			// Runs on every call so the context follows the current core's database and user.
			factory.GetInitializationService().InitializeDatabaseContext(
				GetEvolutionConnections(version),
				GetEvolutionUsername());
			return factory;
		}

		private static void CheckCoreProvider()
		{
			if (EvolutionCoreProvider.CoreFetcher == null)
			{
				throw new EvolutionLibraryException(
					"EvolutionCoreProvider.CoreFetcher is not set. Please do so before calling EvolutionFactoryHelper.GetFactory().");
			}
		}

		private static void FillCache()
		{
			// The cache counts as filled once it holds any factory; if none were found, the next
			// call scans again and adds the resolve handler again.
			if (FactoryCache.Count > 0)
			{
				return;
			}

			AssemblyHelper.LoadAssemblies(ModulePath);
			var factories = AssemblyHelper.GetInstances<IEvolutionFactory>();
			foreach (var factory in factories)
			{
				try
				{
					// Add throws on a duplicate version key, so a later factory with the same
					// version is dropped.
					FactoryCache.Add(factory.Version, factory);
				}
				catch (Exception)
				{
				}
			}

			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;
		}

		/// <summary>
		/// Answers resolve requests with an already loaded assembly of exactly the requested full
		/// name, or null if none matches.
		/// </summary>
		private static System.Reflection.Assembly CurrentDomainOnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			return AppDomain.CurrentDomain
				.GetAssemblies()
				.FirstOrDefault(a => a.FullName == args.Name);
		}

		private static EvolutionDatabaseLoginResult GetEvolutionConnections(Version version)
		{
			// With no major.minor match, FirstOrDefault yields a default pair whose Value is null,
			// which the check below turns into an exception.
			var commonDatabase = CommonConnections
				.FirstOrDefault(x => x.Key.Major == version.Major && x.Key.Minor == version.Minor)
				.Value;

			if (commonDatabase == null)
			{
				throw new EvolutionLibraryException($"Evolution Common connection not found for version: {version}. Ensure you have called {nameof(EvolutionFactoryHelper)}." +
				                                    $"{nameof(AddEvolutionCommonConnectionString)}().");
			}

			// Read from the current core on each call, so the business database can differ between
			// calls.
			var connectionString = EvolutionCoreProvider.CoreFetcher.Invoke().Database.Connection.GetConnectionString();
			var businessDatabase = SqlDatabaseConnection.GetFromConnectionString(connectionString);

			return new EvolutionDatabaseLoginResult
			{
				EvolutionCommonDatabase = commonDatabase,
				BusinessDatabase = businessDatabase
			};
		}

		private static string GetEvolutionUsername()
		{
			var core = EvolutionCoreProvider.CoreFetcher.Invoke();
			// Looks up the agent name for the current user's id, using 0 when there is no current
			// user; a blank result falls back to the user's display name, then to an empty string.
			var displayName = core.Database.RunScalar<string>(
				"SELECT COALESCE(cAgentName, '') FROM _rtblAgents WHERE idAgents = @EvolutionUserId",
				new Dictionary<string, object>
				{
					{ "EvolutionUserId", core.CurrentUser?.EvolutionUserId ?? 0L }
				});

			return string.IsNullOrWhiteSpace(displayName) ? core.CurrentUser?.DisplayName ?? string.Empty : displayName;
		}
	}
}
