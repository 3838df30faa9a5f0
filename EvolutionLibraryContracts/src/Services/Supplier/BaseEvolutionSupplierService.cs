using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.Supplier;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvolutionLibrary.Contracts.Services.Supplier
{
	/// <summary>
	/// Suppliers are stored in the Vendor table and keyed on DCLink.
	/// </summary>
	public abstract class BaseEvolutionSupplierService : BaseEvolutionService, IEvolutionSupplierService
	{
		/// <summary>
		/// Gets all records of the model
		/// </summary>
		/// <returns>Enumerable of the type of the model</returns>
		public virtual IEnumerable<EvolutionSupplier> Get()
		{
			// The left join keeps suppliers that have no people link; for those rows iPeopleID is
			// null.
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable(@"
				SELECT people.iPeopleID ,vendor.* FROM Vendor vendor
				left join _rtblPeopleLinks people on iDebtorID = DCLink and people.cModule = 'AP'");

			return result.MapTo<EvolutionSupplier>();
		}

		/// <summary>
		/// Gets all records of the model using the given filter string
		/// </summary>
		/// <returns>Enumerable of the type of the model</returns>
		/// <param name="filter">The sql filter to use</param>
		public virtual IEnumerable<EvolutionSupplier> Get(string filter)
		{
			ADataFilterService filterService = new ADataFilterService();

			try
			{
				// The filtered read uses the Vendor table without the people join, so its rows
				// carry no iPeopleID.
				DataTable result = filterService.GetResultByFilter(filter, "Vendor", EvolutionCoreProvider.CoreFetcher());

				return result.MapTo<EvolutionSupplier>();
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error loading suppliers", ex);
			}
		}

		/// <summary>
		/// Gets one record of the model with the given id
		/// </summary>
		/// <returns>Type of the model</returns>
		/// <param name="id">The id of the id field in the database</param>
		/// <exception cref="EvolutionLibraryNotFoundException">Thrown when the given record id can not be found in the database</exception>
		public virtual EvolutionSupplier Get(long id)
		{
			DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM Vendor WHERE DCLink = @ID", new Dictionary<string, object>
			{
				{"@ID", id }
			});

			if (result.Rows.Count < 1)
			{
				throw new EvolutionLibraryNotFoundException("Supplier", id);
			}

			return result.Rows[0].MapTo<EvolutionSupplier>();
		}

		/// <summary>
		/// Deletes the record with the given id
		/// </summary>
		/// <param name="id"></param>
		/// <returns>returns the record id if successful</returns>
		public virtual long Delete(long id)
		{
			// Returns one row for each place that still references the supplier: AP postings,
			// invoice documents with DocType 5, 8, 2 or 3, and requisition lines.
			var check = EvolutionCoreProvider.CoreFetcher().Database.FillTable(@"select Distinct 'PostAp' as TableUse from PostAP where AccountLink = @SupplierId
union all
select Distinct 'InvNum' as TableUse from Invnum where DocType in (5, 8, 2, 3) and AccountID = @SupplierId
union all
select Distinct 'Requisition' as TableUse from _etblPOPRequisitionLines where iAccountId = @SupplierId", new Dictionary<string, object>
			{
				{"@SupplierId", id }
			});

			// Check if it is in use
			if (check.Rows.Count > 0)
			{
				// Any reference at all blocks the delete.
				throw new EvolutionLibraryException("Supplier is in use");
			}

			// Every step runs in a single transaction. The first nonzero @@ERROR rolls it back and
			// returns that code; otherwise the batch commits and returns 0.
			var result = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<int>(
				@"
begin tran
declare @SPError int
-- Delete account
delete from Vendor
where DCLink = @APAccountID
set @SPError = @@ERROR
if @SPError <> 0 goto AbortTran
-- Delete Notes for account record
exec _bspDeleteNote 'VENDOR', @APAccountID
set @SPError = @@ERROR
if @SPError <> 0 goto AbortTran
-- Delete any contacts
exec _espCMDeleteContact 0, @APAccountID, 'S'
set @SPError = @@ERROR
if @SPError <> 0 goto AbortTran
-- Delete links from _rtblStockLinks
delete from _rtblStocklinks
where iDCLink = @APAccountID and cModule='AP'
set @SPError = @@ERROR
if @SPError <> 0 goto AbortTran
-- Delete links from _rtblPeopleLinks
delete from _rtblPeoplelinks
where iDebtorID = @APAccountID and cModule='AP'
set @SPError = @@ERROR
if @SPError <> 0 goto AbortTran
-- Delete links from _etblDelAddress
delete from _etblDelAddress
where iAccountID = @APAccountID and iDCModule = 1
set @SPError = @@ERROR
if @SPError <> 0 goto AbortTran
goto CommitTran
AbortTran:
  rollback tran
  RAISERROR (@SPError, 16, 1)
  select @SPError
CommitTran:
  commit tran
  select 0", new Dictionary<string, object>
				{
					{"@APAccountID", id }
				});

			// A positive result is the SQL error code from the failed step.
			if (result > 0)
			{
				throw new EvolutionLibraryException($"Failed deleting supplier: {result}");
			}

			return id;
		}

		/// <summary>
		/// Creates a backend record based on the given model
		/// </summary>
		/// <param name="model">Type of the model</param>
		/// <returns>Type of the model</returns>
		public virtual EvolutionSupplier Create(EvolutionSupplier model)
		{
			// Create hands the model's own DCLink to Update as the id.
			return Update(model.DCLink, model);
		}

		/// <summary>
		/// Updates the backend record of the given id with the given model
		/// </summary>
		/// <param name="id">The id of the id field in the database</param>
		/// <param name="model">Type of the model</param>
		/// <returns>Type of the model</returns>
		public virtual EvolutionSupplier Update(long id, EvolutionSupplier model)
		{
			// All field errors are collected before throwing, so the caller sees every problem in
			// one exception.
			List<string> errors = new List<string>();

			if (String.IsNullOrWhiteSpace(model.Account))
			{
				errors.Add("Account has not been filled in.");
			}

			if (String.IsNullOrWhiteSpace(model.Name))
			{
				errors.Add("Name has not been filled in.");
			}

			// Counts other vendors with the same account, excluding this record's DCLink, so an
			// update that keeps its own account is not treated as a duplicate.
			string duplicateCheckQuery = $"SELECT COUNT(DCLink) FROM vendor WHERE Account = @Account AND DCLink <> @ID";

			// This check runs even when Account is empty.
			int existingSuppliersWithSameAccountCount = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<int>(duplicateCheckQuery, new Dictionary<string, object>
			{
				{"@Account", model.Account },
				{"@ID", id }
			});

			if (existingSuppliersWithSameAccountCount > 0)
			{
				errors.Add("A vendor with this account already exists.");
			}

			if (errors.Any())
			{
				throw new EvolutionLibraryValidationException(errors.ToArray());
			}

			// Failures in this block are wrapped as an EvolutionLibraryException with the original
			// error as the inner exception.
			try
			{
				var result = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<int>("EXECUTE _AS_AddUpdateSupplier" +
					"\r\n   @SupplierDCLink\r\n" +
					"  ,@AccountCode\r\n" +
					"  ,@Name\r\n" +
					"  ,@IclassID\r\n" +
					"  ,@ForAcc\r\n" +
					"  ,@idCurrencyID\r\n" +
					"  ,@CheckTerms\r\n" +
					"  ,@idTerms\r\n" +
					"  ,@idAgeing", new Dictionary<string, object>
					{
						{"@SupplierDCLink", id },
						{"@AccountCode", model.Account },
						{"@Name", model.Name },
						{"@IclassID", model.IClassID },
						{"@ForAcc", model.BForCurAcc },
						{"@idCurrencyID", model.ICurrencyID },
						{"@CheckTerms", model.CT },
						{"@idTerms", model.AccountTerms },
						{"@idAgeing", model.IAgeingTermID }
					});

				// The procedure returns the supplier's DCLink, which is written back so a new
				// supplier comes back with its id set.
				model.DCLink = result;
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error updating supplier", ex);
			}

			return model;
		}

		public virtual IEnumerable<EvolutionSupplierTransaction> GetSupplierTransactions(string filterString)
		{
			ADataFilterService filterService = new ADataFilterService();
			// Filters the _as_EVO_SupplierTransaction source. Errors here are not wrapped, unlike
			// the other filtered reads.
			var sttResult = filterService.GetResultByFilter(filterString, $"_as_EVO_SupplierTransaction", Helpers.EvolutionCoreProvider.CoreFetcher());
			return sttResult.MapTo<EvolutionSupplierTransaction>();
		}

		public abstract IEnumerable<EvolutionSupplierTransaction> CommitSupplierTransactions(IEnumerable<EvolutionSupplierTransaction> transactions);
		public abstract EvolutionSupplierTransaction CommitSupplierTransaction(EvolutionSupplierTransaction transaction);
	}
}
