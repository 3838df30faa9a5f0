using System.ComponentModel.DataAnnotations;
using Lordenix;
using Lordenix.DataAwareObject;
using System.Collections.Generic;
using Lordenix.Helpers.Extentions;
using System.Linq;
using System.Data;
using ElriDex;

namespace BudgetModule.BLL.Models.PMS
{
    /// <summary>
    /// Class representing a KpiPanel object
    /// </summary>
    [Audit(DataAwareAudit.AuditType.Audit)]
    public class KpiPanel : Lordenix.DataAwareObject.DataAwareObject, IValidatableObject
    {
        /// <summary>
        /// User selected from panel member list
        /// </summary>
        public long PanelUserId { get; set; }

        /// <summary>
        /// Department for which kpi panel is created
        /// </summary>
        public long DepartmentId { get; set; }

        /// <summary>
        /// Constructer
        /// </summary>
        public KpiPanel() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke()) { }

        /// <summary>
        /// Constructer
        /// </summary>
        /// <param name="core"></param>
        public KpiPanel(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// Returns Panel Users to use when allowing panels to actualize or rate
        /// </summary>
        /// <param name="departmentId"></param>
        /// <returns><see cref="KpiPanel.PanelUserId"/></returns>
        public IEnumerable<long> GetPanelUserIdsByDepartmentId(long departmentId)
        {
            // The list may contain duplicates if the table holds repeated rows; Validate only
            // blocks them on save.
            var table = LinkedLordenixCore.Database.FillTable($"SELECT PanelUserId FROM {tableName} WHERE DepartmentId = @DepartmentId",
                                                            new Dictionary<string, dynamic> { { "@DepartmentId", departmentId } });

            var panels = new List<long>();

            foreach (DataRow row in table.Rows)
            {
                panels.Add(row.FieldOrDefault<long>("PanelUserId"));
            }

            return panels;
        }

        /// <summary>
        /// Gets panel users that are allowed to rate a kpi
        /// </summary>
        /// <param name="kpiId"></param>
        /// <returns></returns>
        public IEnumerable<long> GetPanelUserIdsByKpiId(long kpiId)
        {
            var getDepartmentSql = $@"SELECT DepartmentId
                                FROM {new KpiHeader(LinkedLordenixCore).TableName}
                                WHERE ID = (SELECT KpiHeaderId
                                            FROM {new Kpi(this.LinkedLordenixCore).TableName}
                                            WHERE ID = @KpiId)";

            // This gives null when the KPI or its header is missing, and then the result is an
            // empty list rather than an exception.
            var departmentId = LinkedLordenixCore.Database.RunScalar(getDepartmentSql,
                                                        new Dictionary<string, dynamic> { { "@KpiId", kpiId } });

            if (departmentId == null)
            {
                return Enumerable.Empty<long>();
            }

            // The cast to long assumes the DepartmentId column comes back as a boxed Int64;
            // another numeric column type would make this cast throw.
            return GetPanelUserIdsByDepartmentId((long)departmentId);
        }

        /// <summary>
        /// Gets panel users that are allowed to rate a kpi actual
        /// </summary>
        /// <param name="kpiActualId"></param>
        /// <returns></returns>
        public IEnumerable<long> GetPanelUserIdsByKpiActualId(long kpiActualId)
        {
            // This is the first step in the chain actual to KPI to header to department to panel
            // users.
            var getKpiIdSql = $@"SELECT KpiId
                                FROM {new KpiActual(this.LinkedLordenixCore).TableName}
                                WHERE ID = @KpiActualsId";

            var kpiId = LinkedLordenixCore.Database.RunScalar(getKpiIdSql,
                                                        new Dictionary<string, dynamic> { { "@KpiActualsId", kpiActualId } });
            if (kpiId == null)
            {
                return Enumerable.Empty<long>();
            }

            return GetPanelUserIdsByKpiId((long)kpiId);
        }

        /// <summary>
        /// Validates KpiPanel valid data constraints and unique constraints
        /// </summary>
        /// <param name="validationContext"></param>
        /// <returns></returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // A user may sit on a department's panel only once; its own ID is excluded so the
            // record can be re-saved.
            var query = $"SELECT COUNT(ID) FROM {tableName} WHERE PanelUserId = @UserId AND DepartmentId = @DepartmentId AND ID <> @id";

            if (LinkedLordenixCore.Database.RunScalar<int>(query, new Dictionary<string, dynamic>
            {
                {"id", ID },
                {"UserId", PanelUserId },
                {"DepartmentId", DepartmentId }
            }) > 0)
            {
                yield return new ValidationResult("This user is already in the panel for this department");
            }
        }
    }
}
