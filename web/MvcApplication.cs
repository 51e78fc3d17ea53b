/*
 * Maps every URL of the form controller/action/id, with Jukebox and Index as the defaults and id
 * optional; Music/Artists/rock gives controller Music, action Artists and id rock.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Jukebox
{
    public partial class MvcApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Jukebox", action = "Index", id = UrlParameter.Optional });
        }
    }
}
