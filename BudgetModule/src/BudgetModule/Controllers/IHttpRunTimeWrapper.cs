/*
 * Declares one operation for unloading the running application domain.
 */
using System.Web.Hosting;

namespace BudgetModule.Controllers
{
  public interface IHttpRunTimeWrapper
  {
    void UnloadAppDomain();
  }
}
