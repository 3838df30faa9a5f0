namespace TorviVan.Helpers
{
    public partial class RawBodyParameterBinding
    {
        public partial class EmptyTask
        {
            /// <summary>
            /// Result type of the completed task that Start returns; it carries no value.
            /// </summary>
            private struct AsyncVoid
            {
            }
        }
    }
}
