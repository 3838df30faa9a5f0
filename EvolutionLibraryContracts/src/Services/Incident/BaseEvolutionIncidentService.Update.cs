/*
 * Saves an incident with one SQL batch run through RunScalar. An IF on @ID chooses between INSERT
 * and UPDATE, and each branch ends in a SELECT of the row id, so a single scalar result works for
 * both. Any failure, from the database or from converting the id, is wrapped in
 * EvolutionLibraryException with the original as its inner exception.
 */
using System;
using System.Collections.Generic;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.Incident;

namespace EvolutionLibrary.Contracts.Services.Incident
{
    public abstract partial class BaseEvolutionIncidentService
    {
        /// <summary>
        /// Writes the incident's columns to the row with the given id, or inserts a new row when
        /// the id is 0; the id of the written row is set on the model.
        /// </summary>
        public virtual EvolutionIncident Update(long id, EvolutionIncident model)
        {
            try
            {
                // dCreated is set only by the insert; an update keeps the stored date and ignores
                // model.DCreated. For example, id 0 inserts and returns SCOPE_IDENTITY cast to
                // bigint, say 42, while id 17 updates row 17 and selects 17 back even if no row 17
                // exists. Status goes in as its int value, and null reference values go in as
                // DBNull, so those columns become NULL.
                var result = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<object>(
                    "IF @ID = 0\r\n" +
                    "BEGIN\r\n" +
                    "INSERT INTO _rtblIncidents (dCreated, dLastModified, iIncidentStatusID, cOurRef, cOutline, iCurrentAgentID, iIncidentTypeID, iIncidentTypeGroupID, cYourRef, iPriorityID, iWorkflowID, iWorkflowStatusID)\r\n" +
                    "VALUES (@DCreated, @DLastModified, @Status, @COurRef, @COutline, @ICurrentAgentID, @TypeID, @IIncidentTypeGroupID, @CYourRef, @IPriorityID, @IWorkflowID, @IWorkflowStatusID)\r\n" +
                    "SELECT CAST(SCOPE_IDENTITY() AS bigint)\r\n" +
                    "END\r\n" +
                    "ELSE\r\n" +
                    "BEGIN\r\n" +
                    "UPDATE _rtblIncidents SET dLastModified = @DLastModified, iIncidentStatusID = @Status, cOurRef = @COurRef, cOutline = @COutline, iCurrentAgentID = @ICurrentAgentID, iIncidentTypeID = @TypeID, " +
                    "iIncidentTypeGroupID = @IIncidentTypeGroupID, cYourRef = @CYourRef, iPriorityID = @IPriorityID, iWorkflowID = @IWorkflowID, iWorkflowStatusID = @IWorkflowStatusID WHERE idIncidents = @ID\r\n" +
                    "SELECT @ID\r\n" +
                    "END",
                    new Dictionary<string, object>
                    {
                        {"@ID", id},
                        {"@DCreated", model.DCreated},
                        {"@DLastModified", model.DLastModified},
                        {"@Status", (int)model.Status},
                        {"@COurRef", (object)model.COurRef ?? DBNull.Value},
                        {"@COutline", (object)model.COutline ?? DBNull.Value},
                        {"@ICurrentAgentID", (object)model.ICurrentAgentID ?? DBNull.Value},
                        {"@TypeID", (object)model.TypeID ?? DBNull.Value},
                        {"@IIncidentTypeGroupID", (object)model.IIncidentTypeGroupID ?? DBNull.Value},
                        {"@CYourRef", (object)model.CYourRef ?? DBNull.Value},
                        {"@IPriorityID", (object)model.IPriorityID ?? DBNull.Value},
                        {"@IWorkflowID", model.IWorkflowID},
                        {"@IWorkflowStatusID", model.IWorkflowStatusID}
                    });
                // After an insert, the model gains its new key here; the scalar may be the bigint
                // identity or the echoed @ID, and Convert.ToInt64 handles both.
                model.IDIncidents = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                throw new EvolutionLibraryException("Error saving incident", ex);
            }
            return model;
        }
    }
}
