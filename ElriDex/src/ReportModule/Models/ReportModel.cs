/*
 * A persisted report definition holding a name, description, image location, width, height, report
 * type and a lazy link to its default layouts. The related queries, relations, filters, layouts
 * and user settings are marked IgnoreProperty, so they are not mapped as columns of this table.
 * The child models point back to a report through their own lazy Report references.
 */
using Lordenix;
using ElriDex.ReportModule.Enums;
using ElriDex.ReportModule.Models.Interfaces;
using Lordenix.DataAwareObject;
using System.Collections.Generic;

namespace ElriDex.ReportModule.Models
{
	[TableName("_as_RPM_ReportModel", AutoIdentityTable: false)]
	public class ReportModel : Lordenix.DataAwareObject.DataAwareObject, IReportModel
	{
		public ReportModel() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
		{
		}

		public ReportModel(LordenixCore core) : base(core)
		{
		}


		public string ImageLocation { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public ReportType ReportType { get; set; }

		public LazyDataAware<IReportDefaultLayouts> DefaultLayouts { get; set; }
        
        [IgnoreProperty]
        public IEnumerable<IReportQuery> ReportQueries { get; set; }
        
        [IgnoreProperty]
        public IEnumerable<IReportRelations> ReportRelations { get; set; }
        
        [IgnoreProperty]
        public IEnumerable<IReportFilters> ReportFilters { get; set; }
        
        [IgnoreProperty]
        public IEnumerable<IReportLayout> ReportLayouts { get; set; }
        
        [IgnoreProperty]
        public IReportUserSettings ReportUserSettings { get; set; }
    }
}
