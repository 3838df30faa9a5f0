/*
 * Persisted row in _as_RPM_TaskAddress with To, Cc, Bcc, Subject and Body strings and a long
 * ReportTask value. The parameterless constructor fetches its core from ModelCoreProviderHelper.
 */
using Lordenix.Helpers;
using ReportContracts.Models.Interfaces;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_TaskAddress")]
    public class TaskAddress : DataAwareObject, ITaskAddress
    {
        #region Constructors
        public TaskAddress() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public TaskAddress(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public string To { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public long ReportTask { get; set; }
        #endregion
    }
}
