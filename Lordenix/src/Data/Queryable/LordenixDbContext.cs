/*
 * Defines an Entity Framework context whose model is built by reflection. On model creation it
 * first runs the registered configuration callbacks. It then maps each exposed data-aware type
 * that carries ODataAttribute to the table named by an instance of that type. Database
 * initialization is switched off so the context never creates or checks the schema, and every
 * SaveChanges variant throws, so changes cannot be saved through this context.
 */
using Lordenix.DataAwareObject;
using Lordenix.DataAwareObject.AutoNumbering;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Lordenix.Data.Queryable
{
	public class LordenixDbContext : DbContext
	{
		public LordenixCore LordenixCore { get; }

		public LordenixDbContext(LordenixCore core, string nameOrConnectionString)
			: base(nameOrConnectionString)
		{
			LordenixCore = core;
			// A null initializer turns off schema creation and checks. Initialize(false)
			// initializes only if that has not yet happened for this context type.
			Database.SetInitializer<LordenixDbContext>(null);
			Database.Initialize(false);
		}

		/// <summary>
		/// Callbacks go into a static list shared by all contexts. They only affect a model built
		/// after they are registered, and Entity Framework builds the model once per context type,
		/// so register them before the first context is created. A null action is ignored.
		/// </summary>
		public static void ConfigureEntities(Action<ConfigurationRegistrar> action)
		{
			if (action != null)
				ConfigureEntityFunctions.Add(action);
		}

		private static List<Action<ConfigurationRegistrar>> ConfigureEntityFunctions = new List<Action<ConfigurationRegistrar>>();

		private void AddDataAwareObjects(DbModelBuilder modelBuilder)
		{
			var r = new EdmModelHelper();
			// The attribute lookup includes inherited attributes, so subclasses of a marked type
			// also qualify.
			var types = r.GetExposedTypes().Where(t => t.GetCustomAttribute(typeof(ODataAttribute), true) != null).ToArray();
			// The generic DbModelBuilder.Entity<T> method, closed for each type below with
			// MakeGenericMethod.
			var entityMethod = typeof(DbModelBuilder).GetMethod("Entity");
			AddModelConfigurations(modelBuilder);

			foreach (var lordenixObject in types)
			{
				// Types whose full name contains "Dimension" or "User", or that lack a constructor
				// taking only LordenixCore, are skipped, since an instance is needed to read the
				// table name.
				if ((lordenixObject.FullName.Contains("Dimension") || lordenixObject.FullName.Contains("User")) ||
					lordenixObject.GetConstructor(new[] { typeof(LordenixCore) }) == null)							continue;

				// The result is the entity configuration for the type; its one-parameter ToTable
				// overload is found by reflection.
				var entityMethodInvoke = entityMethod.MakeGenericMethod(lordenixObject).Invoke(modelBuilder, null);
				var toTableMethod = entityMethodInvoke.GetMethodWithParameters("ToTable", 1);

				try
				{
					// Creates an instance only to read TableName. Any failure in this block is
					// swallowed and the loop moves on to the next type.
					var obj = Activator.CreateInstance(lordenixObject, LordenixCore) as IDataAwareObject;

					toTableMethod.Invoke(entityMethodInvoke, new object[] { obj.TableName });
					this.Set(lordenixObject);
				}
				catch
				{

				}
			}
		}

		private void AddModelConfigurations(DbModelBuilder modelBuilder)
		{
			foreach (var configuration in ConfigureEntityFunctions)
			{
				// Each callback receives the same ConfigurationRegistrar, in registration order,
				// before the data-aware entities are added.
				configuration.Invoke(modelBuilder.Configurations);
			}
		}


		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			base.OnModelCreating(modelBuilder);

			AddDataAwareObjects(modelBuilder);
		}

		public override int SaveChanges()
		{
			throw new NotSupportedException("Not supported. Please use the Save and Load methods on the DataAwareObject class.");
		}
		public override Task<int> SaveChangesAsync()
		{
			throw new NotSupportedException("Not supported. Please use the Save and Load methods on the DataAwareObject class.");
		}
		public override Task<int> SaveChangesAsync(System.Threading.CancellationToken cancellationToken)
		{
			throw new NotSupportedException("Not supported. Please use the Save and Load methods on the DataAwareObject class.");
		}
	}
}
