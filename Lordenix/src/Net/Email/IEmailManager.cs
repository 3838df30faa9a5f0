namespace Lordenix.Net.Email
{
    /// <summary>
    /// Application wide e-mail manager, see <see cref="SMTPManager"/>.
    /// </summary>
    public interface IEmailManager
    {
    }
}
