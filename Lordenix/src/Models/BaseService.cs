using Lordenix.Data.Databases;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using Lordenix.Helpers.Translation;
using Lordenix.Udfs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Lordenix.Models
{
	/// <summary>
	/// General class for handling services in the Backend.
	/// </summary>
	/// <typeparam name="T">The type of the model for this service.</typeparam>
	public abstract class BaseService<T> : IBaseService<T> where T : class, IDataAwareObject
	{
		/// <summary>
		/// Direct access to the database layer of these services.
		/// </summary>
		public IDatabaseObject Database
        {
            // Reads through Core on every call, so a later SetCore changes which database this
            // property returns.
            get { return this.Core.Database; }
        }
		/// <summary>
		/// The current core set for these services.
		/// </summary>
		protected LordenixCore Core { get; set; }
		/// <summary>
		/// UserDefinedField service for this data type.
		/// </summary>
		public UserDefinedFieldService UdfService { get; }

		/// <summary>
		/// Constructor for the BaseServices.
		/// </summary>
		/// <param name="core">This core for this service.</param>
		protected BaseService(LordenixCore core)
		{
			this.Core = core;
			// UdfService is only created for models implementing IUserDefinedFieldModel; for other
			// types it stays null and the UDF branches below are never entered.
			if (typeof(IUserDefinedFieldModel).IsAssignableFrom(typeof(T)))
			{
				UdfService = new UserDefinedFieldService(core);
			}
		}
		/// <summary>
		/// Gets a new model instance.
		/// </summary>
		/// <returns>An ActionResult with the new model instance as ActionResult data.</returns>
		public virtual ActionResult<T> GetNew()
		{
			try
			{
				// T must have a public constructor taking the core; if it does not, the reflection
				// exception is caught and returned as a failure.
				return ActionResultHelpers.ReturnValid((T)Activator.CreateInstance(typeof(T), this.Core));
			}
			catch (Exception ex)
			{
				return ActionResultHelpers.ReturnFailedException<T>(null, ex);
			}
		}
		/// <summary>
		/// Gets all of the available data for the current model.
		/// </summary>
		/// <returns>A collection of models for the current model.</returns>
		public virtual ActionResult<IEnumerable<T>> Get()
		{
			IEnumerable<T> data = null;
			try
			{
				// A failed GetNew has null Data, so this throws and lands in the catch below as an
				// exception result.
				DataTable table = GetNew().Data.GetTable();
				data = this.DataTableToModels(table);
			}
			catch (Exception ex)
			{
				return ActionResultHelpers.ReturnFailedException<IEnumerable<T>>(data, ex);
			}
			return ActionResultHelpers.ReturnValid(data);
		}
		/// <summary>
		/// Async gets all of the available data for the current model.
		/// </summary>
		/// <returns>A collection of models for the current model.</returns>
		public virtual async Task<ActionResult<IEnumerable<T>>> GetAsync()
		{
			IEnumerable<T> data = null;
			try
			{
				DataTable table = await GetNew().Data.GetTableAsync().ConfigureAwait(false);
				data = this.DataTableToModels(table);
			}
			catch (Exception ex)
			{
				return ActionResultHelpers.ReturnFailedException<IEnumerable<T>>(data, ex);
			}
			return ActionResultHelpers.ReturnValid(data);
		}
		/// <summary>
		/// Loads the desired model record based on the provided id.
		/// </summary>
		/// <param name="id">The id that identifies the record you want to load in this model.</param>
		/// <returns>A model containing the data for the given model for the provided id.</returns>
		public virtual ActionResult<T> Get(long id)
		{
			T model = null;
			if (id <= 0)
			{
				// Ids of zero or below are rejected before any database call.
				return ActionResultHelpers.ReturnFailedMessage<T>(model, Translation.GetTranslationByKey("Backend.BaseController.LoadWithInvalidId", "The provided Id for loading was invalid. Please contact support if the error persists."));
			}
			try
			{
				model = GetNew().Data.LoadById(id);
			}
			catch (Exception ex)
			{
				return ActionResultHelpers.ReturnFailedException(model, ex);
			}
			if(model == null)
			{
				// A missing record is a failure, not a valid result with null data.
				return ActionResultHelpers.ReturnFailedMessage<T>(default(T), "No data was found.");
			}
			if (model is IUserDefinedFieldModel udfModel)
			{
				var udfActionResult = UdfService.LoadUdfs(udfModel);
				if (!udfActionResult)
				{
					return udfActionResult.CopyTo<T>();
				}
				// The UDF loader's returned model replaces the loaded one, so any copy it makes is
				// what the caller receives.
				model = (T)udfActionResult.Data;
			}
			return ActionResultHelpers.ReturnValid(model);
		}
		/// <summary>
		/// Loads the desired model record based on the provided id asynchronously.
		/// </summary>
		/// <param name="id">The id that identifies the record you want to load in this model.</param>
		/// <returns>A model containing the data for the given model for the provided id.</returns>
		public virtual async Task<ActionResult<T>> GetAsync(long id)
		{
			T model = null;
			if (id <= 0)
			{
				return ActionResultHelpers.ReturnFailedMessage(model, Translation.GetTranslationByKey("Backend.BaseController.LoadWithInvalidId", "The provided Id for loading was invalid. Please contact support if the error persists."));
			}
			try
			{
				model = await GetNew().Data.LoadByIdAsync(id).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				return ActionResultHelpers.ReturnFailedException(model, ex);
			}
			if (model == null)
			{
				return ActionResultHelpers.ReturnFailedMessage<T>(default(T), "No data was found.");
			}
			if (model is IUserDefinedFieldModel udfModel)
			{
				var udfActionResult = await UdfService.LoadUdfsAsync(udfModel).ConfigureAwait(false);
				if (!udfActionResult)
				{
					return udfActionResult.CopyTo<T>();
				}
				model = (T)udfActionResult.Data;
			}
			return ActionResultHelpers.ReturnValid(model);
		}
		/// <summary>
		/// Saves the provided data.
		/// </summary>
		/// <param name="data">The model to save to the database.</param>
		/// <returns>An ActionResult containing the saved model.</returns>
		public virtual ActionResult<T> Save(T data)
		{
			if(data == null)
			{
				return ActionResultHelpers.ReturnFailedMessage(data, Translation.GetTranslationByKey("Backend.BaseController.SaveWithNull", "The data provided for saving is not set. Please contact support if the error persists."));
			}
			try
			{
				var validateResult = ValidateSave(data);
				if (!validateResult)
				{
					// A failed validation is returned before anything is written to the database.
					return validateResult;
				}
				// UDFs are saved only after the record itself, since the code here saves the
				// record first; a UDF failure after this point leaves the main record already
				// saved.
				validateResult.Data.Save(fromUI: false);
			}
			catch (Exception ex)
			{
				return ActionResultHelpers.ReturnFailedException(data, ex);
			}
			if (data is IUserDefinedFieldModel udfModel)
			{
				var udfSaveResult = UdfService.SaveUdfs(udfModel);
				if (!udfSaveResult)
				{
					return udfSaveResult.CopyTo<T>();
				}
				data = (T)udfSaveResult.Data;
			}
			return ActionResultHelpers.ReturnValid(data);
		}
		/// <summary>
		/// Saves the provided data async.
		/// </summary>
		/// <param name="data">The model to save to the database.</param>
		/// <returns>An ActionResult containing the saved model.</returns>
		public virtual async Task<ActionResult<T>> SaveAsync(T data)
		{
			if (data == null)
			{
				return ActionResultHelpers.ReturnFailedMessage(data, Translation.GetTranslationByKey("Backend.BaseController.SaveWithNull", "The data provided for saving is not set. Please contact support if the error persists."));
			}
			try
			{
				// Validation runs synchronously; only the record save is awaited.
				var validateResult = ValidateSave(data);
				if (!validateResult)
				{
					return validateResult;
				}
				await validateResult.Data.SaveAsync(fromUI: false).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				return ActionResultHelpers.ReturnFailedException(data, ex);
			}
			if (data is IUserDefinedFieldModel udfModel)
			{
				// UDF saving uses the synchronous call even in this async path.
				var udfSaveResult = UdfService.SaveUdfs(udfModel);
				if (!udfSaveResult)
				{
					return udfSaveResult.CopyTo<T>();
				}
				data = (T)udfSaveResult.Data;
			}
			return ActionResultHelpers.ReturnValid(data);
		}
		/// <summary>
		/// Deletes a given data object from the database.
		/// </summary>
		/// <param name="data">The model to delete from the database.</param>
		/// <returns>An ActionResult containing the deleted model.</returns>
		public virtual ActionResult<T> Delete(T data)
		{
			if (data == null)
			{
				return ActionResultHelpers.ReturnFailedMessage(data, Translation.GetTranslationByKey("Backend.BaseController.DeleteNull", "The data provided for deletion is not set. Please contact support if this error persists."));
			}
			// An ID of 0 marks an unsaved record, which has nothing to delete.
			if (data.ID == 0)
			{
                return ActionResultHelpers.ReturnFailedMessage<T>(data, Translation.GetTranslationByKey("Backend.BaseController.DeleteUnsaved", "The data cannot be deleted as it was not yet saved."));
			}
			try
			{
				var errors = CanDelete(data);
				// Only ERROR or FATAL entries block deletion; warnings alone let it proceed.
				if (errors.HasErrors())
				{
					return ActionResultHelpers.ReturnFailedErrorCollection(data, errors);
				}
				data.Delete();
			}
			catch (Exception ex)
			{
				return ActionResultHelpers.ReturnFailedException(data, ex);
			}
			return ActionResultHelpers.ReturnValid(data);
		}
		/// <summary>
		/// Deletes a given data object from the database async.
		/// </summary>
		/// <param name="data">The model to delete from the database.</param>
		/// <returns>An ActionResult containing the deleted model.</returns>
		public virtual async Task<ActionResult<T>> DeleteAsync(T data)
		{
			if (data == null)
			{
				return ActionResultHelpers.ReturnFailedMessage(data, Translation.GetTranslationByKey("Backend.BaseController.DeleteNull", "The data provided for deletion is not set. Please contact support if this error persists."));
			}
			if (data.ID == 0)
			{
				return ActionResultHelpers.ReturnFailedMessage<T>(data, Translation.GetTranslationByKey("Backend.BaseController.DeleteUnsaved", "The data cannot be deleted as it was not yet saved."));
			}
			try
			{
				var errors = CanDelete(data);
				if (errors.HasErrors())
				{
					return ActionResultHelpers.ReturnFailedErrorCollection(data, errors);
				}
				await data.DeleteAsync().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				return ActionResultHelpers.ReturnFailedException(data, ex);
			}
			return ActionResultHelpers.ReturnValid(data);
		}
		/// <summary>
		/// Deletes the desired data from the database based on the provided id.
		/// </summary>
		/// <param name="id">The id that identifies the record you want to delete from this model.</param>
		/// <returns>An ActionResult containing the deleted model.</returns>
		public virtual ActionResult<T> Delete(long id)
		{
			var loadResult = Get(id);
			if (!loadResult)
			{
				string message = "Couldn't load the data you are trying to delete.";
				// The load failure's message is appended so the caller sees why loading failed;
				// its exception is passed along too.
				if (loadResult.Message != null)
				{
					message += " " + loadResult.Message;
				}
				return ActionResultHelpers.ReturnFailedMessage<T>(default(T), message, loadResult.Exception);
			}
			return Delete(loadResult.Data);
		}
		/// <summary>
		/// Deletes the desired data from the database based on the provided id asynchronously.
		/// </summary>
		/// <param name="id">The id that identifies the record you want to delete from this model.</param>
		/// <returns>An ActionResult containing the deleted model.</returns>
		public virtual async Task<ActionResult<T>> DeleteAsync(long id)
		{
			var loadResult = await GetAsync(id);
			if (!loadResult)
			{
				string message = "Couldn't load the data you are trying to delete.";
				if (loadResult.Message != null)
				{
					message += " " + loadResult.Message;
				}
				return ActionResultHelpers.ReturnFailedMessage<T>(default(T), message, loadResult.Exception);
			}
			return await DeleteAsync(loadResult.Data);
		}
		/// <summary>
		/// Validates a given model to be ready to save.
		/// </summary>
		/// <param name="data">The model to validate for saving.</param>
		/// <returns>An ActionResult containing the validated model.</returns>
		public virtual ActionResult<T> ValidateSave(T data)
		{
			// Data annotation results are all added with ERROR severity, so any result blocks the
			// save.
			ErrorCollection errors = new ErrorCollection(data.ValidateDataObject());
			if (errors.HasErrors())
			{
				return ActionResultHelpers.ReturnFailedErrorCollection<T>(data, errors);
			}
			return ActionResultHelpers.ReturnValid(data);
		}
		/// <summary>
		/// Validates a given model to be ready to delete.
		/// </summary>
		/// <param name="data">The model to validate for deletion.</param>
		/// <returns>An error collection with the reasons the model cannot be deleted.</returns>
		public virtual ErrorCollection CanDelete(T data)
		{
			// This cannot return null, so must create a new errorcollection
			return new ErrorCollection();
		}
		/// <summary>
		/// Sets the core to use in this service.
		/// </summary>
		/// <param name="core">The core to set.</param>
		public void SetCore(LordenixCore core)
		{
			this.Core = core;
		}

		private IEnumerable<T> DataTableToModels(DataTable dt)
		{
			// A null or empty table yields an empty sequence, never null.
			if (dt == null || dt.Rows.Count == 0)
			{
				return Enumerable.Empty<T>();
			}
			var instance = this.GetNew().Data;
			T[] ret = new T[dt.Rows.Count];
			bool isUdf = typeof(IUserDefinedFieldModel).IsAssignableFrom(typeof(T));
			var udfDefs = Enumerable.Empty<UserDefinedField>();
			if (isUdf)
			{
				// UDF definitions are fetched once for the table and reused for every row.
				udfDefs = UdfService.GetUdfsForTable(instance.TableName);
			}
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				ret[i] = Activator.CreateInstance(typeof(T), this.Core) as T;
				// The null-conditional guards a created instance that is not a T, which the as
				// cast turns into null.
				ret[i]?.LoadFromDataRow(dt.Rows[i], true);
				if (isUdf)
				{
					UdfService.LoadFromDataRow(udfDefs, ret[i] as IUserDefinedFieldModel, dt.Rows[i]);
				}
			}
			return ret;
		}
	}
}
