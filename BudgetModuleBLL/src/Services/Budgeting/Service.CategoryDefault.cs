using Lordenix;
using ElriDex.Models;
using TorviVan.Controllers;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Structs;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web;

namespace BudgetModule.BLL.Services.Budgeting
{
    /// <summary>
    /// This service reads, exports and imports category defaults through DefaultsHelper.
    /// </summary>
    public class CategoryDefaultService : BaseController<CategoryDefault>
    {
        public CategoryDefaultService(LordenixCore core) : base(core) { }

        /// <summary>
        /// Fetch the set of CategoryDefaults for the set of given SCOA keys.<br />
        /// This first fetches the set of category levels, their ordering and which segment types are tied to them.<br />
        /// It then fetches the CategoryDefaults for all of the given keys. The categories are expected to be in the correct order.<br />
        /// If not found, it defaults to the top-level of CategoryDefaults available.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CategoryDefault> GetForKeys(DefaultKeysModel keysModel)
        {
            // A SCOA version of 0 counts as not given and is reported as not found.
            if (keysModel.SCOAVersion == 0)
            {
                throw new BudgetModuleNotFoundException("SCOAVersion", keysModel.SCOAVersion);
            }

            // A null key array counts as empty; at least one of the two arrays must hold a key.
            if ((keysModel.SegmentKeys?.Length ?? 0) == 0 && (keysModel.EvolutionKeys?.Length ?? 0) == 0)
            {
                throw new BudgetModuleException("Both the segment keys as the evolution keys were not found or are not present");
            }

            return new DefaultsHelper(Core).GetCategoryDefaultsForKeys(keysModel.SCOAVersion, keysModel.SegmentKeys, keysModel.EvolutionKeys);
        }

        public HttpResponseMessage ExportDefaults()
        {
            string exportJson = new DefaultsHelper(Core).GetExportableCategoryDefaults();
            return new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(exportJson)
            };
        }

        public void ImportDefaults(HttpFileCollection files)
        {
            ErrorCollection errors = new ErrorCollection();

            // Only the first uploaded file is read; any other files are ignored.
            if (files.Count == 0)
            {
                errors.Add(new ErrorMessage() { Message = "No file found!" });
                throw new ElriDex.Models.Exceptions.ValidationException(errors);
            }

            string json = new StreamReader(files[0].InputStream).ReadToEnd();

            // Import errors replace the collection; nothing is thrown unless they hold an error.
            errors = new DefaultsHelper(Core).ImportCategoryDefaults(json);

            if (errors.HasErrors())
            {
                throw new ElriDex.Models.Exceptions.ValidationException(errors);
            }
        }
    }
}
