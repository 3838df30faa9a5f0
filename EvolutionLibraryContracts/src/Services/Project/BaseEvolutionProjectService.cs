using Lordenix.AData.Services;
using Lordenix.Helpers.Extentions;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.Project;
using System;
using System.Collections.Generic;
using System.Data;

namespace EvolutionLibrary.Contracts.Services.Project
{
	/// <summary>
	/// Delete, Create and Update perform their own validation and wrap unexpected errors as library
	/// exceptions.
	/// </summary>
	public abstract class BaseEvolutionProjectService : IEvolutionProjectService
	{
		public long Delete(long id)
		{
			// If no row is found, the level check is skipped and the delete procedure still runs
			// with the given id.
			try
			{
				// Look up the level of the project
				DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT ProjectLevel FROM Project WHERE ProjectLink = @ID", new Dictionary<string, object>
				{
					{"@ID", id }
				});

				// Check if the project is a master project
				if (result.Rows.Count == 1 && result.Rows[0].FieldOrDefault<int>("ProjectLevel") == 1
					&& EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT 1 FROM Project WHERE SubProjectOfLink = @ID", new Dictionary<string, object>
					{
						{"@ID", id }
					}).Rows.Count > 0)
				{
					// Level 1 marks a master project, and this check refuses to delete it when it has subprojects.
					throw new EvolutionLibraryValidationException("A master project with subprojects cannot be deleted.");
				}

				// The delete itself is done by the _bspDeleteProject stored procedure.
				EvolutionCoreProvider.CoreFetcher().Database.Run("_bspDeleteProject @ProjectId", new Dictionary<string, object>
				{
					{"@ProjectId", id }
				});

				return id;
			}
			catch (EvolutionLibraryException)
			{
				// Library exceptions, including the validation error above, are rethrown unchanged
				// so they are not wrapped a second time below.
				throw;
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error deleting project", ex);
			}
		}

		/// <summary>
		/// Gets all records of the model
		/// </summary>
		/// <returns>Enumerable of the type of the model</returns>
		public IEnumerable<EvolutionProject> Get()
		{
			DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM Project");

			return result.MapTo<EvolutionProject>();
		}

		/// <summary>
		/// Gets all records of the model using the given filter string
		/// </summary>
		/// <returns>Enumerable of the type of the model</returns>
		/// <param name="filter">The sql filter to use</param>
		public IEnumerable<EvolutionProject> Get(string filter)
		{
			ADataFilterService filterService = new ADataFilterService();

			try
			{
				DataTable result = filterService.GetResultByFilter(filter, "Project", EvolutionCoreProvider.CoreFetcher());

				return result.MapTo<EvolutionProject>();
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error loading projects", ex);
			}
		}

		/// <summary>
		/// Gets one record of the model with the given id
		/// </summary>
		/// <returns>Type of the model</returns>
		/// <param name="id">The id of the id field in the database</param>
		/// <exception cref="EvolutionLibraryNotFoundException">Thrown when the given record id can not be found in the database</exception>
		public EvolutionProject Get(long id)
		{
			DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM Project WHERE ProjectLink = @ID", new Dictionary<string, object>
			{
				{"@ID", id }
			});

			if (result.Rows.Count < 1)
			{
				throw new EvolutionLibraryNotFoundException("Project", id);
			}

			return result.Rows[0].MapTo<EvolutionProject>();
		}

		/// <summary>
		/// Creates a backend record based on the given model
		/// </summary>
		/// <param name="model">Type of the model</param>
		/// <returns>Type of the model</returns>
		public EvolutionProject Create(EvolutionProject model)
		{
			try
			{
				// Check if the given project code already exists
				DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable($"SELECT 1 FROM {model.TableName} WHERE ProjectCode = @ProjectCode", new Dictionary<string, object>
				{
					{"@ProjectCode", model.ProjectCode }
				});

				if (result.Rows.Count > 0)
				{
					throw new EvolutionLibraryValidationException("A project with the same project code already exists.");
				}

				// Create works by calling Update with the model's own ProjectLink. It differs from
				// Update only in the duplicate code check done first.
				return Update(model.ProjectLink, model);
			}
			catch (EvolutionLibraryException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error creating project", ex);
			}
		}

		/// <summary>
		/// Updates the backend record of the given id with the given model
		/// </summary>
		/// <param name="id">The id of the id field in the database</param>
		/// <param name="model">Type of the model</param>
		/// <returns>Type of the model</returns>
		public EvolutionProject Update(long id, EvolutionProject model)
		{
			// Validation runs outside the try block, so its exceptions reach the caller without
			// being wrapped.
			ValidationHelper.Validate(model);

			try
			{
				// An empty master code is sent when the project has no master, or when the master
				// link matches no row.
				string masterProjectCode = "";
				// A SubProjectOfLink of zero or below means the project has no master.
				if (model.SubProjectOfLink > 0)
				{
					// Check if master is a subproject
					DataTable masterResult = EvolutionCoreProvider.CoreFetcher().Database.FillTable($"SELECT ProjectCode, ProjectLevel FROM {model.TableName} WHERE ProjectLink = @SubProjectOfLink", new Dictionary<string, object>
					{
						{"@SubProjectOfLink", model.SubProjectOfLink }
					});

					if (masterResult.Rows.Count == 1)
					{
						// A master whose level is above 1 is itself a subproject, so nesting is
						// limited to a single level.
						if (masterResult.Rows[0].FieldOrDefault<int>("ProjectLevel") > 1)
						{
							throw new EvolutionLibraryValidationException("A project cannot be a subproject of a subproject.");
						}
						masterProjectCode = masterResult.Rows[0].FieldOrDefault<string>("ProjectCode");
					}
				}

				// The stored procedure identifies the project by its code, not by the id argument,
				// and returns the project's link; so the project with the given id takes the model's
				// code first (a stored project sent without a code keeps its own).
				EvolutionCoreProvider.CoreFetcher().Database.Run($"UPDATE {model.TableName} SET ProjectCode = @PJCode WHERE ProjectLink = @ID AND @PJCode <> ''", new Dictionary<string, object>
				{
					{"@PJCode", model.ProjectCode },
					{"@ID", id }
				});

				var result = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<int>(
					@"
					_as_AddUpdateProject
						 @PJCode
						,@PJName
						,@PJDesc
						,@PJActive
						,@MasterPJCode2", new Dictionary<string, object>
					{
						{"@PJCode", model.ProjectCode},
						{"@PJName", model.ProjectName },
						{"@PJDesc", model.ProjectDescription },
						{"@PJActive", model.ActiveProject },
						{"@MasterPJCode2", masterProjectCode }
					});

				// The link returned by the procedure is written back, so a newly created project
				// comes back with its id set.
				model.ProjectLink = result;
			}
			catch (EvolutionLibraryException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error updating project", ex);
			}

			return model;
		}
	}
}
