/*
 * Holds a reference to a T as a long ID, and creates and loads the object only when Object is
 * read. Implicit conversions move between the wrapper, T and long. The conversion from long takes
 * its core from a handler on the static ProvideCore event, because no object is at hand to supply
 * one.
 */
using System;

namespace Lordenix.DataAwareObject
{
    public class LazyDataAware<T> where T : IDataAwareObject
    {
        private readonly LordenixCore core;
        private T data;

        /// <summary>
        /// Setup the current lazy loader with an lordenixCore.
        /// </summary>
        public LazyDataAware(LordenixCore core)
        {
            this.core = core;
        }

        public long ID { get; set; }

        public T Object
        {
            get
            {
                if (data == null)
                {
                    // ID 0 means no reference, so default(T) is returned and nothing is cached; a
                    // later ID change still leads to creation.
                    if (ID == 0)
                    { // No id set.
                        return default(T);
                    }

                    data = (T)Activator.CreateInstance(typeof(T), core);
                    data.Load(ID); // Load 
                }
                else
                {
                    // If ID is set directly after a load, the cached object no longer matches it,
                    // so the same instance is reloaded with the new row instead of building a new
                    // one.
                    if (data.ID != ID)
                    {
                        data.Load(ID); // Load new data
                    }
                }

                return data;
            }
            set
            {
                data = value;
                if (value == null)
                {
                    ID = 0;
                }
                else
                {
                    ID = value.ID;
                }
            }
        }

        public static implicit operator T(LazyDataAware<T> data)
        {
            return data.Object;
        }

        public static implicit operator LazyDataAware<T>(T data)
        {
            if (data == null) { return null; }
            return new LazyDataAware<T>(data.LinkedLordenixCore) { Object = data };
        }

        public static implicit operator long(LazyDataAware<T> data)
        {
            if (data == null)
            {
                return 0;
            }

            return data.ID;
        }

        public static implicit operator LazyDataAware<T>(long id)
        {
            if (ProvideCore == null)
            {
                throw new InvalidOperationException("This cast can only be used if the Core fetcher is active.");
            }

            var e = new LazyCoreFetcherEventArgs();
            // The event is raised with a null sender and all handlers share one args object, so
            // whatever Core is left set after they run is used.
            ProvideCore(null, e);

            if (e.Core == null)
            {
                throw new InvalidOperationException("No Core was provided by the Core fetcher.");
            }

            return new LazyDataAware<T>(e.Core) { ID = id };
        }

        public bool IsDataLoaded
        {
            get
            {
                return data != null;
            }
        }

        public static bool IsCoreProviderLoaded()
        {
            return ProvideCore != null;
        }

        public static event EventHandler<LazyCoreFetcherEventArgs> ProvideCore;

        public void Save()
        {
            // Only an object that has been loaded is saved, and without its linked data; a wrapper
            // that holds just an ID does nothing.
            if (!IsDataLoaded) { return; }
            data.Save(false);
        }
    }
}
