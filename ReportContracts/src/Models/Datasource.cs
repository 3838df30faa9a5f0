/*
 * Persisted data source entity for the _as_RPM_Datasource table, holding its own scalar fields
 * plus lists of ReportQuery, ReportRelation and ReportFilter objects. The IDatasource properties
 * expose those lists through Cast, so enumerating them shows the lists' current content. The
 * parameterless constructor fetches its LordenixCore from ModelCoreProviderHelper; the other takes
 * one from the caller.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using ReportContracts.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_Datasource")]
    public class Datasource : DataAwareObject, IDatasource
    {
        #region Entity Fields

        #region Database Fields
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Unfinished { get; set; }
        public Guid ExportGuid { get; set; }
        public long ReportingCategory { get; set; }
        #endregion

        #region Lists
        /// <summary>
        /// The three lists carry IgnoreProperty, which the Database Fields region does not. They
        /// start empty rather than null, so the interface views below can be enumerated on a fresh
        /// object.
        /// </summary>
        [IgnoreProperty]
        public List<ReportQuery> ReportQueryList { get; set; } = new List<ReportQuery>();
        [IgnoreProperty]
        public List<ReportRelation> ReportRelationList { get; set; } = new List<ReportRelation>();
        [IgnoreProperty]
        public List<ReportFilter> ReportFilterList { get; set; } = new List<ReportFilter>();
        #endregion

        #endregion

        #region IDatasource Inteface Implementation

        #region IDatasource Lists
        [IgnoreProperty]
        public IEnumerable<IReportQuery> ReportQueries
        {
            // Cast throws ArgumentNullException if ReportQueryList has been set to null; the same
            // holds for the two getters below.
            get { return ReportQueryList.Cast<IReportQuery>(); }
        }
        [IgnoreProperty]
        public IEnumerable<IReportRelation> ReportRelations
        {
            get { return ReportRelationList.Cast<IReportRelation>(); }
        }
        [IgnoreProperty]
        public IEnumerable<IReportFilter> ReportFilters
        {
            get { return ReportFilterList.Cast<IReportFilter>(); }
        }
        #endregion
        
        #endregion

        #region Constructors
        public Datasource() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public Datasource(Lordenix.LordenixCore core) : base(core) { }
        #endregion
    }
}
