/*
 * Registers areas first, then adds the application's routes to the global route table at startup.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Jukebox
{
    public partial class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            RegisterRoutes(RouteTable.Routes);

        }

    }
}
