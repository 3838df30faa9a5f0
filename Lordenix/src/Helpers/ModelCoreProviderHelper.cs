namespace Lordenix.Helpers {
    /// <summary>
    /// Helper to store the LordenixCore instance in a static context.
    /// </summary>
    public static class ModelCoreProviderHelper {
        /// <summary>
        /// Function returning the Core (Delegate)
        /// </summary>
        public static System.Func<LordenixCore> CoreFetcher { get; set; }

    }
}
