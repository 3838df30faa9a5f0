using System;
using System.Collections.Generic;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.Incident;

namespace EvolutionLibrary.Contracts.Services.Incident
{
    public abstract partial class BaseEvolutionIncidentLogService
    {
        /// <summary>
        /// Writes the log entry to the row with the given id, or inserts a new row when the id is
        /// 0; the id of the written row is set on the model. The agent and action names are
        /// display columns and are not written.
        /// </summary>
        public virtual EvolutionIncidentLog Update(long id, EvolutionIncidentLog model)
        {
            try
            {
                var result = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<object>(
                    "IF @ID = 0\r\n" +
                    "BEGIN\r\n" +
                    "INSERT INTO _rtblIncidentLog (iIncidentID, iIncidentActionID, dActionDate, cResolution, iAgentID, iNewAgentID)\r\n" +
                    "VALUES (@iIncidentID, @iIncidentActionID, @dActionDate, @cResolution, @iAgentID, @iNewAgentID)\r\n" +
                    "SELECT CAST(SCOPE_IDENTITY() AS bigint)\r\n" +
                    "END\r\n" +
                    "ELSE\r\n" +
                    "BEGIN\r\n" +
                    "UPDATE _rtblIncidentLog SET iIncidentID = @iIncidentID, iIncidentActionID = @iIncidentActionID, dActionDate = @dActionDate, cResolution = @cResolution, " +
                    "iAgentID = @iAgentID, iNewAgentID = @iNewAgentID WHERE idIncidentLog = @ID\r\n" +
                    "SELECT @ID\r\n" +
                    "END",
                    new Dictionary<string, object>
                    {
                        {"@ID", id},
                        {"@iIncidentID", model.iIncidentID},
                        {"@iIncidentActionID", model.iIncidentActionID},
                        {"@dActionDate", model.dActionDate},
                        {"@cResolution", (object)model.cResolution ?? DBNull.Value},
                        {"@iAgentID", model.iAgentID},
                        {"@iNewAgentID", model.iNewAgentID}
                    });
                model.idIncidentLog = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                throw new EvolutionLibraryException("Error saving incident log", ex);
            }
            return model;
        }
    }
}
