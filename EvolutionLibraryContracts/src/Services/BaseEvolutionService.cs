/*
 * Writes a model's user-defined field values back to its table with one parameterized UPDATE keyed
 * on the model's primary key columns, bracket-quoting every identifier and passing each value
 * through GetValue before binding.
 */
using System;
using System.Linq;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.UserDefinedField;

namespace EvolutionLibrary.Contracts.Services
{
	public class BaseEvolutionService
	{
		public virtual TModel SaveUdfs<TModel>(TModel model) where TModel : IEvolutionUserDefinedFieldModel
		{
			if (model.Udfs == null || !model.Udfs.Any())
			{
				return model;
			}
			var udfs = model.Udfs.ToList();
			var primaryKeys = model.PrimaryKeys.ToList();
			var query = string.Join(
				",",
				udfs.Select((kvp, i) => QuoteIdentifier(kvp.Key) + "= @u" + i));
			var criteria = string.Join(
				" AND ",
				primaryKeys.Select((kvp, i) => QuoteIdentifier(kvp.Key) + "= @k" + i));
			var core = EvolutionCoreProvider.CoreFetcher();
			var sql = $@"UPDATE {QuoteIdentifier(model.TableName)} SET {query} WHERE {criteria}";
			// The separate @u and @k prefixes keep value and key parameter names distinct even
			// when their indexes coincide.
			var parameters = udfs
				.Select((kvp, i) => new { Name = "@u" + i, Pair = kvp })
				.Concat(primaryKeys.Select((kvp, i) => new { Name = "@k" + i, Pair = kvp }))
				.ToDictionary(p => p.Name, p => GetValue(core, p.Pair));
			try
			{
				core.Database.Run(sql, parameters);
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Couldn't save the user defined fields.", ex);
			}
			return model;
		}

		/// <summary>
		/// Doubles each closing bracket, so a]b becomes [a]]b]; null becomes [].
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
		}

		/// <summary>
		/// DateTime values earlier than the database's minimum date are replaced by that minimum;
		/// other values pass through unchanged.
		/// </summary>
		protected static object GetValue(Lordenix.LordenixCore core, System.Collections.Generic.KeyValuePair<string, object> kvp)
		{
			var sqlMinValue = core.Database.GetSqlMinDate;
			if (kvp.Value is DateTime date && (kvp.Value == null || date < sqlMinValue))
			{
				return sqlMinValue;
			}
			return kvp.Value;
		}
	}
}
