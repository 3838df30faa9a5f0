/*
 * Looks up a named resource and returns it typed as T.
 */
namespace Lordenix.Data.Resources
{
	public interface IResourceManager
	{
		T GetResource<T>(string resourceName);
	}
}
