/*
 * Represents an opening balance with a unique code, a description and a SCOA version, and exposes
 * Get, Post and Put for API use. The SCOA property caches the version record and reloads it only
 * when SCOAVersion no longer matches it; setting SCOA also sets SCOAVersion. GetValidationErrors
 * reports only attribute-based validation results.
 */
using Lordenix;
using ElriDex;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit()]
    public class OpeningBalance : DataAwareObject, IValidatable, IApiControllable<OpeningBalance>
    {
        public OpeningBalance() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public OpeningBalance(LordenixCore core) : base(core)
        {
        }

        [Unique]
        public string Code { get; set; }

        public string Description { get; set; }

        public int SCOAVersion { get; set; }

        [JsonIgnore]
        private ScoaVersions scoa;

        [IgnoreProperty]
        public ScoaVersions SCOA
        {
            get
            {
                // With SCOAVersion 0 or less, the cached field is returned as it is, possibly
                // null. If the cache holds version 3 while SCOAVersion is 4, the record is
                // reloaded.
                if (SCOAVersion <= 0 || (scoa != null && scoa.InternalVersion == SCOAVersion))
                {
                    return scoa;
                }

                scoa = new ScoaDatabaseHelper(LinkedLordenixCore).GetScoaVersionByInternalVersion(SCOAVersion);
                return scoa;
            }
            set
            {
                // Assigning null sets SCOAVersion to 0.
                SCOAVersion = value?.InternalVersion ?? 0;
                scoa = value;
            }
        }

        public ErrorCollection GetValidationErrors()
        {
            ValidationContext context = new ValidationContext(this);
            List<ValidationResult> validationResult = new List<ValidationResult>();
            Validator.TryValidateObject(this, context, validationResult, true);

            return new ErrorCollection(validationResult);
        }

        public IEnumerable<OpeningBalance> Get()
        {
            return GetList<OpeningBalance>();
        }

        public OpeningBalance Get(long id)
        {
            // Loads into a new instance, leaving this one unchanged.
            return new OpeningBalance().LoadById(id);
        }

        public void Post()
        {
            Save(false);
        }

        public void Put(long id, OpeningBalance newItem)
        {
            Save(false);
        }
    }
}
