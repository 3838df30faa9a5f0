/*
 * Reads background jobs by code and changes their schedules in the table that BackgroundJob maps
 * to.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lordenix.Dependency;
using Lordenix.Models;
using Cronos;

namespace Lordenix.BackgroundJobs
{
    public class BackgroundJobService : BaseService<BackgroundJob>, ITransientDependency
    {
        public BackgroundJobService(LordenixCore core) : base(core) {}

        public async Task<ActionResult<bool>> UpdateScheduleAsync(long id, string cronExpression)
        {
            try
            {
                // The expression is parsed with Cronos only to validate it. A parse failure
                // returns a failed result with the parser's message, and nothing is written.
                CronExpression.Parse(cronExpression);
            }
            catch (System.Exception e)
            {
                return ActionResultHelpers.ReturnFailedMessage(false, e.Message);
            }

            // The table name comes from a new model and is placed in brackets, while id and
            // expression are bound as parameters. Success is returned whether or not a row with
            // that id exists.
            await Core.Database.RunAsync($@"UPDATE [{GetNew().Data.TableName}] SET CronExpression = @cronExpression WHERE Id = @id", new Dictionary<string, object>
            {
                {"@id", id},
                {"@cronExpression", cronExpression}
            });

            return ActionResultHelpers.ReturnValid(true);
        }

        public async Task<ActionResult<BackgroundJob>> GetByCodeAsync(string code)
        {
            var dt = await Core.Database.FillTableAsync($"SELECT * FROM [{GetNew().Data.TableName}] WHERE Code = @code", new Dictionary<string, object>
            {
                {"@code", code}
            });

            // No match gives a failed result with a null job. When several rows match, only the
            // first is loaded.
            if (dt.Rows.Count == 0)
                return ActionResultHelpers.ReturnFailedMessage<BackgroundJob>(null, $"Could not find a background job with code '{code}'");

            var o = new BackgroundJob();
            o.LoadFromDataRow(dt.Rows[0], true);
            return ActionResultHelpers.ReturnValid(o);
        }
    }
}
