using Lordenix.Helpers;

namespace WorkflowManagement.BLL
{
    /// <summary>
    /// Process-wide holder for the Lordenix core; the instance is created lazily on first call and
    /// not guarded by a lock.
    /// </summary>
    public class Core
    {
        private static Core instance = null;
        public static Core GetInstance()
        {
            return instance == null ? instance = new Core() : instance;
        }

        public Lordenix.LordenixCore LordenixCore
        {
            get
            {
                // Fetched on every read, so nothing here caches the core.
                return ModelCoreProviderHelper.CoreFetcher();
            }
        }
        private Core() { }
    }
}
