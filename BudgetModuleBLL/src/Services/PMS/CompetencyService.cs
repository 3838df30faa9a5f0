/*
 * Validates and stores competencies, and lists those of one competency group; the parameterless
 * constructor takes its core from ModelCoreProviderHelper.CoreFetcher, the other one from the
 * caller.
 */
using BudgetModule.BLL.Models.PMS;
using Lordenix;
using Lordenix.Helpers;
using TorviVan.Controllers;
using ElriDex.Models;
using ElriDex.Helpers;
using System;
using System.Collections.Generic;

namespace BudgetModule.BLL.Services.PMS
{
    public class CompetencyService : BaseController<Competency>
    {
        #region Constructor
        public CompetencyService()
            : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public CompetencyService(LordenixCore core)
            : base(core)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null competency or one with validation errors comes back as a failed result without
        /// saving; otherwise it is saved and returned valid.
        /// </summary>
        public override ActionResult<Competency> Save(Competency data)
        {
            if(data == null)
            {
                return data.ReturnFailedException<Competency>(new ArgumentNullException(nameof(data)));
            }
            var errors = data.GetValidationErrors();

            if (errors.HasErrors())
            {
                return data.ReturnFailedErrorCollection<Competency>(errors);
            }
            data.Save();

            return data.ReturnValid<Competency>();
        }

        /// <summary>
        /// Filters on CompetencyGroupId alone and returns the list as loaded, not wrapped in an
        /// ActionResult.
        /// </summary>
        public IEnumerable<Competency> GetCompetencies(long competencyGroupId)
        {
            return new Competency().GetList<Competency>(new Dictionary<string, object>
            {
                { "CompetencyGroupId", competencyGroupId},
            });
        }
        #endregion
    }
}
