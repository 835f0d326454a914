/*
 * Sends POST requests with a JSON body to a named controller under an API base address, through
 * one HttpClient shared by every instance.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System;
using System.Threading.Tasks;

namespace ZalnoNo
{
    public class WebServices
    {
        private static readonly HttpClient client;

        static WebServices()
        {
            var handler = new SocketsHttpHandler
            {
                PooledConnectionIdleTimeout = TimeSpan.FromSeconds(30), 
                MaxConnectionsPerServer = 2, 
                PooledConnectionLifetime = TimeSpan.FromSeconds(300) 
            };

            client = new HttpClient(handler);
        }

        public async Task<HttpResponseMessage> webServiceRequestAsync(string controllerName, object jsonData)
        {
            // When the environment variable is set, it replaces the built-in base; "/api/" and the
            // controller name are appended.
            String fullUrl = (Environment.GetEnvironmentVariable("ZALNONO_SERVER_URL") ?? "https://uploader-api.example") + "/api/" + controllerName;

            var response = await client.PostAsJsonAsync(new Uri(fullUrl), jsonData);
            // Non-success status codes throw here.
            response.EnsureSuccessStatusCode();

            return response;

        }
    }
}
