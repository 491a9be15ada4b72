/*
 * Turns on attribute routing, so controller attributes supply every route.
 */
using System.Web.Http;

namespace SupportToolWrapperService
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();
        }
    }
}
