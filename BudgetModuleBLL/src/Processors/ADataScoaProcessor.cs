using Lordenix.AData;
using Lordenix.AData.Services;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.MSSQL;
using BudgetModule.BLL.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.Http;

namespace BudgetModule.BLL.Processors
{
	/// <summary>
	/// Like the AssetVerificationProcessor, this processor also overrides some default behaviour when querying the database via the getdb route. This one focusses on the scoa structure in the budgeting project.
	/// </summary>
	public class ADataScoaProcessor : IADataProcessor
	{
		/// <summary>
		/// Nothing is needed before the query runs; all work happens in PostProcess.
		/// </summary>
		[ExcludeFromCodeCoverage]
		public void PreProcess(string query, IADataRequestOptions adataOptions, IQueryOptions options)
		{			
		}

		/// <summary>
		/// An override function so that the default function can be triggered and also so that this function gets extra functionality.
		/// </summary>
		public void PostProcess(string query, IADataRequestOptions adataOptions, IQueryOptions options)
		{
			// A missing or unparsable $scoaTree stays false, leaving the query unchanged.
			bool scoaTreeParameter;
			Boolean.TryParse(HttpUtility.ParseQueryString(query).Get("$scoaTree"), out scoaTreeParameter);

			if (scoaTreeParameter)
			{
				GetNodesWithRecursiveStoredProcedure(query, options);
			}
		}
		/// <summary>
		/// The function that gets all of the nodes using the created stored procedure.
		/// </summary>
		public virtual void GetNodesWithRecursiveStoredProcedure(string query, IQueryOptions options)
		{
			// The first filter's right side must be a comma list of numeric ids; a blank or
			// non-numeric entry makes Int64.Parse throw.
			List<string> selectedNodes = options.Filter.Filters[0].Right.Split(',').ToList();
			List<long> allNodesToProcess = selectedNodes.Select(id => Int64.Parse(id)).ToList();
			string tableName = HttpUtility.ParseQueryString(query).Get("$table");
			SQLQueryOptions queryOptions = ADataManager.GetInstance().Data[tableName];
			List<long> allNodes = new List<long>();

			// Split always returns at least one element, so this is always true.
			if (selectedNodes.Count > 0)
			{
				// Breadth-first walk: each pass fetches one node's children and drops queued ids
				// already collected, so a node is fetched at most once unless it was queued before
				// it was collected.
				while (allNodesToProcess.Count > 0)
				{
					long nodeId = allNodesToProcess.ElementAt(0);
					allNodesToProcess.RemoveAt(0);
					string sqlQuery = CreateQueryForSelectingAllChildren(queryOptions, new List<long> { nodeId });

					List<long> presentNodes = ADataManager.GetInstance().Data[tableName].DBObject
						.FillTable(sqlQuery).AsEnumerable()
						.Select(x => Int64.Parse(x[0].ToString()))
						.ToList();
					allNodes = allNodes.Concat(presentNodes)
						.ToList();
					//Get distinct values so there are no duplicates.
					allNodes = allNodes.Distinct().ToList();
					// Example: queue [5,7], node 5 returns {5,7,9}; 7 is now collected, so the
					// queue empties and 7 is never fetched again.
					allNodesToProcess = allNodesToProcess.Where(item => allNodes.IndexOf(item) < 0).ToList();

				}
			}
			// The filter is replaced by the expanded set; if the procedure returns nothing, the
			// filter becomes an empty string.
			options.Filter.Filters[0].Right = string.Join(",", allNodes);
		}

		/// <summary>
		/// Function used to create the query in order to run the stored procedure on the database.
		/// </summary>
		public static string CreateQueryForSelectingAllChildren(SQLQueryOptions queryOptions, List<long> parentIds)
		{
			StringBuilder query = new StringBuilder();

			// The temp table collects the output of each procedure call so a single distinct
			// select can return them all.
			query.AppendLine("CREATE TABLE #foo (id int)");
			foreach (var parentId in parentIds)
			{
				query.AppendLine("INSERT #foo");
				// The table name is placed directly into the SQL text, unquoted and
				// unparameterised.
				query.AppendLine($@"exec getSegmentChilds @IDs={parentId}, @TableName='{queryOptions.Select.From}'");
			}
			query.AppendLine("select distinct id from #foo");
			query.AppendLine("drop table #foo");
			return query.ToString();
		}
	}
}
