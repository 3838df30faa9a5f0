/*
 * Loads a user's stored data grid layout into ViewModel; when the user has none, creates one for
 * that user ID, saves it and uses it.
 */
using System.Collections.Generic;
using System.Linq;
using ElriDex.Enums;
using ElriDex.UserModule.Models;
using System.ComponentModel.Composition;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models
{
    /// <summary>
    /// Export registers the class with MEF as an IAdditionalUserSettingsBase.
    /// </summary>
    [Export(typeof(IAdditionalUserSettingsBase))]
    public class DataGridLayoutSettings : IAdditionalUserSettingsBase
    {
        public Module Module { get; } = (Module)1337;

        public object ViewModel { get; set; }

        public void Load(long ID)
        {
            var model = new DataGridLayoutModel(ModelCoreProviderHelper.CoreFetcher());
            var data = model.GetList<DataGridLayoutModel>(new Dictionary<string, object>
            {
                {"UserID",ID }
            });

            if (data.Count > 0)
            {
                ViewModel = data.First();

            }
            else
            {
                var viewModel = new DataGridLayoutModel(ModelCoreProviderHelper.CoreFetcher())
                {
                    UserID = ID
                };

                // Saving here lets later Load calls for this ID find the row rather than create
                // another.
                viewModel.Save(false);
                ViewModel = viewModel;

            }
        }
    }
}
