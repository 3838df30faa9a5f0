/*
 * Persisted record in _as_RPM_DownloadToken pairing a Guid with a ReportType. The parameterless
 * constructor fetches its core from ModelCoreProviderHelper.
 */
using System;
using Lordenix.DataAwareObject;
using ReportContracts.Enums;
using Lordenix.Helpers;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_DownloadToken")]
    public class DownloadToken : DataAwareObject
    {
        #region Entity Fields

        #region Database Fields
        public Guid Token { get; set; }
        public ReportType ReportType { get; set; }
        #endregion

        #endregion

        #region Constructors
        public DownloadToken() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public DownloadToken(Lordenix.LordenixCore core) : base(core) { }
        #endregion
    }
}
