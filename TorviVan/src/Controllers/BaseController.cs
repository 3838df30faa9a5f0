/*
 * Provides generic create, list, load, save and delete operations for data-aware objects bound to
 * one core. Every operation returns an ActionResult rather than letting exceptions escape:
 * failures carry either a translated message, an error collection or the caught exception. New
 * instances are built by reflection with the core passed to T's constructor, and both the list and
 * the single-record load start from such an instance. Save runs ValidateSave before persisting;
 * Delete requires a non-zero ID and an empty CanDelete result before deleting. Subclasses change
 * behaviour by overriding the virtual methods.
 */
using Lordenix;
using ElriDex;
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Data.Databases;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace TorviVan.Controllers
{
    /// <summary>
    /// T must have a public constructor taking the core, because GetNew creates instances by
    /// reflection with that single argument.
    /// </summary>
    public abstract class BaseController<T> where T : DataAwareObject
    {
        /// <summary>
        /// Set only by the constructor; every instance GetNew creates receives this core.
        /// </summary>
        protected LordenixCore Core { get; private set; }

        public IDatabaseObject Database
        {
            get
            {
                return Core.Database;
            }
        }

        protected BaseController(LordenixCore core)
            : base()
        {
            this.Core = core;
        }

        public virtual ActionResult<T> GetNew()
        {
            try
            {
                // If T lacks a matching constructor, Activator throws and the catch returns a
                // failed result whose data is default(T), which is null for these reference types.
                return ActionResultHelpers.ReturnValid((T)Activator.CreateInstance(typeof(T), Core));
            }
            catch (Exception e)
            {
                return ActionResultHelpers.ReturnFailedException(default(T), e);
            }
        }

        public virtual ActionResult<IEnumerable<T>> Get()
        {
            DataAwareCollection<T> list = null;
            try
            {
                var objectGetNew = GetNew();
                // The list is requested from a fresh, unsaved instance; if GetNew failed, its Data
                // is null, this call throws, and the catch returns a failed result with list still
                // null.
                list = objectGetNew.Data.GetList<T>();
                return ActionResultHelpers.ReturnValid((IEnumerable<T>)list);
            }
            catch (Exception e)
            {
                return ActionResultHelpers.ReturnFailedException((IEnumerable<T>)list, e);
            }
        }

        public virtual ActionResult<T> Get(long id)
        {
            T dataObject = default(T);
            try
            {
                // Ids of zero or below are rejected before any instance is created or loaded, so
                // for example Get(0) returns a failed result with a translated message and null
                // data.
                if (id <= 0)
                {
                    return ActionResultHelpers.ReturnFailedMessage(dataObject,
                        Translation.GetTranslationByKey("Backend.BaseController.LoadWithInvalidId",
                            "The provided Id for loading was invalid. Please contact support if the error persists."),
                        null);
                }

                // The result of GetNew is cast to T, and Load then fills that new instance from
                // the record with the given id.
                dataObject = (T)GetNew();
                dataObject.Load(id);
                return ActionResultHelpers.ReturnValid(dataObject);
            }
            catch (Exception e)
            {
                // The failed result carries whatever dataObject held when the exception occurred:
                // null if it failed before the cast, otherwise the partly loaded instance.
                return ActionResultHelpers.ReturnFailedException(dataObject, e);
            }
        }

        /// <summary>
        /// Saves the data. On failur returns ActionResult.Failed() and outputs the error.
        /// On success, it returns ActionResult.Success() using the passed data.
        /// </summary>
        public virtual ActionResult<T> Save(T data)
        {
            try
            {
                // Checked first because ValidateSave builds a ValidationContext from the object,
                // which throws on null.
                if (data == null)
                {
                    return ActionResultHelpers.ReturnFailedMessage(data,
                        Translation.GetTranslationByKey("Backend.BaseController.SaveWithNull",
                            "The data provided for saving is not set. Please contact support if the error persists."));
                }

                var actionResult = ValidateSave(data);

                // A failed validation result is returned unchanged, so the caller gets the full
                // error collection and nothing is written.
                if (!actionResult)
                {
                    return actionResult;
                }

                // ValidateSave puts the same data object into a valid result, so this saves the
                // caller's object.
                actionResult.Data.Save(false);
                return ActionResultHelpers.ReturnValid(data);
            }
            catch (Exception e)
            {
                return ActionResultHelpers.ReturnFailedException(data, e);
            }
        }

        public virtual ActionResult<T> Delete(T data)
        {
            try
            {
                if (data == null)
                {
                    return ActionResultHelpers.ReturnFailedMessage(data,
                        Translation.GetTranslationByKey("Backend.BaseController.DeleteNull",
                            "The data provided for deletion is not set. Please contact support if this error persists."));
                }

                // Only an ID of exactly zero counts as unsaved here; any other value goes on to
                // CanDelete.
                if (data.ID == 0)
                {
                    return ActionResultHelpers.ReturnFailedMessage(data,
                        Translation.GetTranslationByKey("Backend.BaseController.DeleteUnsaved",
                            "The data cannot be deleted as it was not yet saved."));
                }

                // CanDelete runs before any deletion; the base version always returns an empty
                // collection, so only an override can block a delete.
                var errorCollection = CanDelete(data);
                if (errorCollection.HasErrors())
                {
                    return ActionResultHelpers.ReturnFailedErrorCollection(data, errorCollection);
                }

                data.Delete();
                return ActionResultHelpers.ReturnValid(data);
            }
            catch (Exception e)
            {
                return ActionResultHelpers.ReturnFailedException(data, e);
            }
        }

        public virtual ActionResult<T> ValidateSave(T data)
        {
            var validationContext = new ValidationContext(data);

            // Applies all validators against every properties
            var errors = new List<ValidationResult>();
            // Attribute errors are collected into the list rather than thrown, so they can be
            // combined with the object's own rules below.
            Validator.TryValidateObject(data, validationContext, errors, true);

            var errorCollection = new ErrorCollection(errors);

            if (data is IValidatable)
            {
                // Errors from IValidatable are merged into the same collection, so the caller sees
                // attribute and custom errors together in one failed result.
                errorCollection.Merge((data as IValidatable).GetValidationErrors());
            }

            if (errorCollection.HasErrors())
            {
                return ActionResultHelpers.ReturnFailedErrorCollection(data, errorCollection);
            }

            return ActionResultHelpers.ReturnValid(data);
        }

        /// <summary>
        /// Validates whether an object can be deleted. Expects all the relationships to be loaded from the database,
        /// as this function does not work with the database.
        /// </summary>
        public virtual ErrorCollection CanDelete(T data)
        {
            // An empty collection has no errors, so Delete proceeds for any saved object unless a
            // subclass overrides this.
            return new ErrorCollection();
        }
    }
}
