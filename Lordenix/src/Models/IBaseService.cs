using Lordenix.DataAwareObject;

namespace Lordenix.Models
{
	/// <summary>
	/// The service handling one model type, see <see cref="BaseService{T}"/>.
	/// </summary>
	public interface IBaseService<T> where T : class, IDataAwareObject
	{
	}
}
