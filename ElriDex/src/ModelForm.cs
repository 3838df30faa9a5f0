/*
 * Contract for a form that builds its own MVC view result.
 */
using System.Web.Mvc;

namespace ElriDex
{
    public interface ModelForm
    {
        ActionResult createView();
    }
}
