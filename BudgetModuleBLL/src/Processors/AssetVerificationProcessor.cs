using Lordenix.AData;
using Lordenix.Data.Databases.LordenixDataProtocol;
using BudgetModule.BLL.Enums;

namespace BudgetModule.BLL.Processors
{

	/// <summary>
	/// A processor class that was created in order to override the default ADataProcessor. This processor overrides some default functionality such as not getting locations that already have a job in the current verification run.
	/// </summary>
	public class AssetVerificationProcessor : IADataProcessor
	{
		public void PreProcess(string query, IADataRequestOptions adataOptions, IQueryOptions options)
		{
		}

		/// <summary>
		/// Only location queries are changed; every other table passes through untouched.
		/// </summary>
		public void PostProcess(string query, IADataRequestOptions adataOptions, IQueryOptions options)
		{
			if(adataOptions.TableName != "EvolutionFixedAssetLocation")
			{
				return;
			}
			AddPredefinition(options);
			AddConditionNotInRun(options);
		}
		/// <summary>
		/// There is a predefinition and not an addition, to make sure that the basic definition is added.
		/// </summary>
		public virtual void AddPredefinition(IQueryOptions options)
		{
			// Replaces any earlier predefinition. The variable holds the run that is open today, found
			// as the verification services find it, so its locations with a job are left out.
			options.Predefinition = "DECLARE @VerificationRunId BIGINT = ( SELECT TOP 1 ID FROM _as_DORDERA_VerificationRun WHERE GETDATE() > StartDate AND GETDATE() < DueDate )";
		}

		/// <summary>
		/// There is an addition and not a replacement, so to make sure that the previous added conditions stay there.
		/// </summary>
		public virtual void AddConditionNotInRun(IQueryOptions options)
		{
			//excludes locations that already have a job in the current verification run
			options.Filter.AddCondition(
				new FilterOption()
				{
					Left = "idLocationNo",
					Operator = Operators.NotInQuery,
					Right = @"( SELECT LocationId
					FROM _as_DORDERA_VerificationJob 
					WHERE VerificationRunId = COALESCE(@VerificationRunId, 0) )"
				});
		}
	}

}
