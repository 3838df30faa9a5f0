namespace Lordenix.Dependency
{
    /// <summary>
    /// Marks a service that gets a new instance each time it is requested.
    /// </summary>
    public interface ITransientDependency
    {
    }
}
