/*
 * Reads incident log records with three looked-up names attached as Agent, NewAgent and
 * IncidentAction. Agent is the display name for iAgentID and NewAgent the one for iNewAgentID,
 * both from _rtblAgents; IncidentAction is the description from _rtblIncidentAction. The
 * unfiltered and by-id reads write this joined SQL inline. The filtered read describes the same
 * joins and columns as SQLJoinType objects and a column list for ADataFilterService. Create is
 * routed through the class's Update method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.AData.Services;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.MSSQL;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Incident;

namespace EvolutionLibrary.Contracts.Services.Incident
{
    public abstract partial class BaseEvolutionIncidentLogService : BaseEvolutionService, IEvolutionIncidentLogService
    {
        public virtual IEnumerable<EvolutionIncidentLog> Get()
        {
            // Left joins keep every log row even when an agent, new agent or action id has no
            // match; the matching name column then comes back null. _rtblAgents is joined twice
            // under different aliases, so the two agent ids resolve independently of each other.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT IL.*, CurrentUser.cDisplayName AS Agent, NewUser.cDisplayName AS NewAgent, IA.cDescription AS IncidentAction\r\n" +
                                                                                $"FROM {new EvolutionIncidentLog().TableName} IL\r\n" +
                                                                                $"LEFT JOIN _rtblAgents CurrentUser ON IL.iAgentID = CurrentUser.idAgents\r\n" +
                                                                                $"LEFT JOIN _rtblAgents NewUser ON IL.iNewAgentID = NewUser.idAgents\r\n" +
                                                                                $"LEFT JOIN _rtblIncidentAction IA ON IA.idIncidentAction = IL.iIncidentActionID");

            return result.MapTo<EvolutionIncidentLog>();
        }

        public virtual IEnumerable<EvolutionIncidentLog> Get(string filter)
        {
            var filterService = new ADataFilterService();
            try
            {
                // The filtered path aliases the log table as i rather than IL. Every LeftColumn
                // here, and each entry in otherCols, must use the i prefix to match the alias
                // appended to the table name below.
                List<SQLJoinType> joins = new List<SQLJoinType>()
                {
                    new SQLJoinType()
                    {
                        Join = JoinType.Left,
                        TableName = "_rtblAgents CurrentUser",
                        LeftColumn = "i.iAgentID",
                        RightColumn =  "CurrentUser.idAgents"
                    },
                    new SQLJoinType()
                    {
                        Join = JoinType.Left,
                        TableName = "_rtblAgents NewUser",
                        LeftColumn = "i.iNewAgentID",
                        RightColumn =  "NewUser.idAgents"
                    },
                    new SQLJoinType()
                    {
                        Join = JoinType.Left,
                        TableName = "_rtblIncidentAction IA",
                        LeftColumn = "i.iIncidentActionID",
                        RightColumn =  "IA.idIncidentAction"
                    }

                };

                // These columns take the place of a plain SELECT *. They give the mapped
                // EvolutionIncidentLog the same Agent, NewAgent and IncidentAction columns as the
                // other two Get overloads.
                List<string> otherCols = new List<string>()
                {
                    "i.*",
                    "CurrentUser.cDisplayName AS Agent",
                    "NewUser.cDisplayName AS NewAgent",
                    "IA.cDescription AS IncidentAction"
                };

                // The trailing " i" is the alias that the join conditions and the column list
                // refer to, so it must stay in step with them.
                DataTable result = filterService.GetResultByFilter(filter, new EvolutionIncidentLog().TableName + " i", 
                                                                    joins, otherCols, EvolutionCoreProvider.CoreFetcher());
                return result.MapTo<EvolutionIncidentLog>();
            }
            catch (Exception e)
            {
                // Any failure in building the query, running it or mapping it is rethrown as
                // EvolutionLibraryException, with the original error as the inner exception.
                throw new EvolutionLibraryException("Error loading incident logs", e);
            }
        }

        public virtual EvolutionIncidentLog Get(long id)
        {
            // This is the same joined query as the unfiltered Get, narrowed to one log by the
            // bound @ID parameter.
            var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT IL.*, CurrentUser.cDisplayName AS Agent, NewUser.cDisplayName AS NewAgent, IA.cDescription AS IncidentAction\r\n" +
                                                                                $"FROM {new EvolutionIncidentLog().TableName} IL\r\n" +
                                                                                $"LEFT JOIN _rtblAgents CurrentUser ON IL.iAgentID = CurrentUser.idAgents\r\n" +
                                                                                $"LEFT JOIN _rtblAgents NewUser ON IL.iNewAgentID = NewUser.idAgents\r\n" +
                                                                                $"LEFT JOIN _rtblIncidentAction IA ON IA.idIncidentAction = IL.iIncidentActionID\r\n" +
                                                                                $"WHERE idIncidentLog = @ID",
                // where
                new Dictionary<string, object>()
                    {
                        { "@ID", id}
                    });

            // An id with no matching row raises EvolutionLibraryNotFoundException instead of
            // returning null; otherwise only the first row is mapped.
            if (result.Rows.Count < 1)
            {
                throw new EvolutionLibraryNotFoundException("Incident Log", id);
            }

            return result.Rows[0]?.MapTo<EvolutionIncidentLog>();
        }

        public virtual EvolutionIncidentLog Create(EvolutionIncidentLog model)
        {
            // Create delegates to Update and passes the model's own idIncidentLog as the key. How
            // a new record is handled therefore depends on how Update treats that id.
            return Update(model.idIncidentLog, model);
        }
    }
}
