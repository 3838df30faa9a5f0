/*
 * Single-method hook that takes a data-aware object of type T.
 */
using Lordenix.DataAwareObject;

namespace ElriDex.LordenixDll.DataAwareObject
{
    public interface IOnUpdate<T> where T : IDataAwareObject
    {
        void Execute(T obj);
    }
}
