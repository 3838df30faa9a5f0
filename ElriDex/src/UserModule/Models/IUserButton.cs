/*
 * User button with an id, icon, name and order, plus JavaScript text and its flag, and a
 * controller/action pair.
 */
namespace ElriDex.UserModule.Models
{
    public interface IUserButton
    {
        string ID { get; }
        string Icon { get; }
        string Name { get; }
        int OrderNumber { get; }

        bool UseJaveScript { get; }
        string JavaScript { get; }
        string Controller { get; }
        string Action { get; }
    }
}
