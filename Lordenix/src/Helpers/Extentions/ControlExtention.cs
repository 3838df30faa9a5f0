/*
 * Runs an action on the control's own thread, using Invoke when needed, and does nothing for a
 * null or disposed control.
 */
using System.Windows.Forms;

namespace Lordenix.Helpers.Extentions
{
  public static class ControlExtention
  {
    public static void InvokeIfRequired(this Control control, MethodInvoker action)
    {
      if (control == null || control.IsDisposed)
        return;
      if (control.InvokeRequired)
        control.Invoke(action);
      else
        action.Invoke();
    }
  }
}
