/*
 * Reads the segment defaults stored for one object under one SCOA version; every other data
 * operation comes from the generic base controller.
 */
using Lordenix;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class SegmentDefaultService:BaseController<SegmentDefault>
    {
        public SegmentDefaultService(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// A default is returned only when its SCOA version, object table name and object id all
        /// equal the arguments, since the three filter entries are matched together.
        /// </summary>
        public IEnumerable<SegmentDefault> GetForObject(int scoaVersion, string objectType,long id)
        {
            var filter = new Dictionary<string, object>
            {
                { "SCOAVersion", scoaVersion }
                ,{ "ObjectTableName", objectType }
                ,{ "ObjectId", id }
            };
            return new SegmentDefault(Core).GetList<SegmentDefault>(filter);
        }
    }
}
