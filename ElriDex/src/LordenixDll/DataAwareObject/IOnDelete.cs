/*
 * Single-method hook that takes a data-aware object of type T.
 */
using Lordenix.DataAwareObject;

namespace ElriDex.LordenixDll.DataAwareObject
{
    public interface IOnDelete<T> where T : IDataAwareObject
    {
        void Execute(T obj);
    }
}
