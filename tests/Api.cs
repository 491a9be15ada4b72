/*
 * Lets tests call the service's routes synchronously with no web host. Each call's reply body is
 * parsed as a JSON object.
 */
using Newtonsoft.Json.Linq;
using SupportToolWrapperService;
using System.Net.Http;
using System.Text;
using System.Web.Http;

namespace SupportToolWrapperService.Tests
{
    // Calls the service's routes through its own WebApiConfig on an in-memory HttpServer.
    static class Api
    {
        /// <summary>
        /// One client is built per test run and shared by every test in every class.
        /// </summary>
        static readonly HttpClient client = Create();

        static HttpClient Create()
        {
            HttpConfiguration config = new HttpConfiguration();
            // Same route setup the application runs at start, so tests reach the same attribute
            // routes.
            WebApiConfig.Register(config);
            return new HttpClient(new HttpServer(config)) { BaseAddress = new System.Uri("http://localhost/") };
        }

        public static JObject Get(string route)
        {
            // Blocks on Result and ignores the status code; a body that isn't a JSON object,
            // including an empty one, makes JObject.Parse throw.
            return JObject.Parse(client.GetAsync(route).Result.Content.ReadAsStringAsync().Result);
        }

        public static JObject Post(string route, string json)
        {
            HttpContent body = new StringContent(json, Encoding.UTF8, "application/json");
            return JObject.Parse(client.PostAsync(route, body).Result.Content.ReadAsStringAsync().Result);
        }
    }
}
