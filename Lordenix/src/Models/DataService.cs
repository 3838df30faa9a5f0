using Lordenix.DataAwareObject;

namespace Lordenix.Models
{
	/// <summary>
	/// General class for handling basic services in the Backend.
	/// </summary>
	/// <typeparam name="T">The type of the model for this service.</typeparam>
	public sealed class DataService<T> : BaseService<T> where T : class, IDataAwareObject
	{
		/// <summary>
		/// Constructor for the DataService.
		/// </summary>
		/// <param name="core">This core for this service.</param>
		public DataService(LordenixCore core) : base(core)
		{
		}
	}

}
