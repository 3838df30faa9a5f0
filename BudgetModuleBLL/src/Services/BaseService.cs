using System.Linq.Expressions;
using System.Reflection;
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models;

namespace BudgetModule.BLL.Services
{
    /// <summary>
    /// Shared save and delete for data-aware models that can validate themselves.
    /// </summary>
    public abstract class BaseService<T> where T : DataAwareObject, IValidatable
    {
        /// <summary>
        /// Create a new instance or use this as base to update current record
        /// </summary>
        /// <param name="item">The data to Save</param>
        /// <returns></returns>
        public virtual ActionResult<T> Save(T item)
        {
            if (item == null)
            {
                return ActionResultHelpers.ReturnFailedException<T>(item,
                    new BudgetModuleNotFoundException(nameof(item)));
            }

            // Validation runs before saving, so invalid items are never written and come back with
            // their errors.
            var validation = item.GetValidationErrors();

            if (validation.HasErrors())
            {
                return ActionResultHelpers.ReturnFailedErrorCollection<T>(item, validation);
            }

            item.Save();

            return ActionResultHelpers.ReturnValid(item);
        }


        /// <summary>
        /// Needs a public constructor that takes LordenixCore; a type without one throws instead of
        /// returning a failed result.
        /// </summary>
        public virtual ActionResult<T> Delete(long id)
        {
            var constructor = typeof(T).GetConstructor(new[] {typeof(LordenixCore)});

            if (constructor == null)
            {
                throw new BudgetModuleException("No constructor with LordenixCore has been found");
            }

            var obj = (T) constructor.Invoke(new object[] {ModelCoreProviderHelper.CoreFetcher()});
            // Loads the record into the new instance; a missing record gives null.
            obj = obj.LoadById(id);

            if (obj == null)
            {
                return ActionResultHelpers.ReturnFailedException<T>(obj,
                    new BudgetModuleNotFoundException("item", id));
            }

            obj.Delete();

            return ActionResultHelpers.ReturnValid(obj);
        }
    }
}
