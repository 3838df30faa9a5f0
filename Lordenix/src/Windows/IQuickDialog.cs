using System;

namespace Lordenix.Windows
{
    /// <summary>
    /// Application wide dialogs shown to the user.
    /// </summary>
    public interface IQuickDialog
    {
        void ShowError(string message);

        void ShowError(string message, Exception exception);
    }
}
