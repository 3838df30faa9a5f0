namespace Lordenix.Application.Configuration
{
    /// <summary>
    /// Marks a class as a group of configuration settings.
    /// </summary>
    public interface IConfigurationSettings
    {
    }
}
