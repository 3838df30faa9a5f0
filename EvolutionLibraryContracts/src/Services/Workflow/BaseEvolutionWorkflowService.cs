/*
 * Base read service for workflows in _btblCMWorkflow, returning all workflows, a filter result, or
 * one workflow by idWorkflow, each mapped to EvolutionWorkflow. All methods are virtual, and
 * SaveUdfs is inherited from BaseEvolutionService.
 */
using System;
using System.Collections.Generic;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Workflow;

namespace EvolutionLibrary.Contracts.Services.Workflow
{
	public abstract class BaseEvolutionWorkflowService : BaseEvolutionService, IEvolutionWorkflowService, IBaseService<EvolutionWorkflow>
	{
		public virtual IEnumerable<EvolutionWorkflow> Get()
		{
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _btblCMWorkflow");
			return result.MapTo<EvolutionWorkflow>();
		}

		public virtual IEnumerable<EvolutionWorkflow> Get(string filter)
		{
			// Filtering goes through ADataFilterService on _btblCMWorkflow; any exception is
			// rethrown as an EvolutionLibraryException carrying the original.
			var filterService = new ADataFilterService();
			try
			{
				var result = filterService.GetResultByFilter(filter, "_btblCMWorkflow", EvolutionCoreProvider.CoreFetcher());
				return result.MapTo<EvolutionWorkflow>();
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error loading workflows", ex);
			}
		}

		public virtual EvolutionWorkflow Get(long id)
		{
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _btblCMWorkflow WHERE idWorkflow = @ID", new Dictionary<string, object>
			{
				{"@ID", id}
			});
			// Fewer than one row means no workflow has that id, which throws a not-found exception
			// instead of returning null.
			if (result.Rows.Count < 1)
			{
				throw new EvolutionLibraryNotFoundException("Workflow", id);
			}
			return result.Rows[0]?.MapTo<EvolutionWorkflow>();
		}
	}
}
