/*
 * Generic API contract: list, fetch by long id, create, replace by id, delete.
 */
using System.Collections.Generic;

namespace ElriDex.Models
{
    public interface IApiControllable<T>
    {
        IEnumerable<T> Get();
        T Get(long id);
        void Post();
        void Put(long id, T newItem);
        void Delete();

    }
}
