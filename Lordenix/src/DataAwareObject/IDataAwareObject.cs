/*
 * Contract for models stored as one table row: loading by ID or from a DataRow, saving and
 * deleting in synchronous and async forms, and reading the table or the object's properties.
 */
using System.Data;
using System.Threading.Tasks;

namespace Lordenix.DataAwareObject
{
    /// <summary>
    /// A model stored as one row of its table, see <see cref="DataAwareObject"/>.
    /// </summary>
    public interface IDataAwareObject
    {
        long ID { get; set; }

        string TableName { get; }

        LordenixCore LinkedLordenixCore { get; }

        void Load(long id);

        void LoadFromDataRow(DataRow row, bool withPastelData = true);

        void Save(bool fromUI = true);

        Task SaveAsync(bool fromUI = true);

        void Delete();

        Task DeleteAsync();

        DataTable GetTable();

        Task<DataTable> GetTableAsync(System.Collections.Generic.Dictionary<string, object> conditions = null);

        PropertyCollection GetProperties();
    }
}
