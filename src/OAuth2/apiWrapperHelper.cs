/*
 * Sends HTTP requests through WebClient with UTF-8 text and returns the reply body as a string.
 * GET downloads, POST uploads a JSON body, and POSTWithHeader posts an empty body with an
 * EnterprisePartnerID header. All three share Send, and Send's body argument decides between
 * download and upload.
 */
using System.Net;
using System.Text;

namespace mCheckWrapperService.OAuth2
{
    public static class apiWrapperHelper
    {
        public static string GET(string url)
        {
            return Send(url, null, null);
        }

        public static string POST(string url, string jsonBody)
        {
            return Send(url, jsonBody, null);
        }

        public static string POSTWithHeader(string url, string enterprisePartnerId)
        {
            // An empty string, not null, makes Send upload rather than download, so this is a POST
            // with no content.
            return Send(url, "", enterprisePartnerId);
        }

        // The response body, or null when the gateway answers with an error status.
        static string Send(string url, string jsonBody, string enterprisePartnerId)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                if (enterprisePartnerId != null)
                    client.Headers["EnterprisePartnerID"] = enterprisePartnerId;
                try
                {
                    if (jsonBody == null)
                        return client.DownloadString(url);
                    // Content type is set only on uploads; downloads send none.
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    return client.UploadString(url, jsonBody);
                }
                catch (WebException ex) when (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    // ProtocolError means a reply with a status arrived. Failures with no reply,
                    // such as a refused connection, are not caught and reach the caller.
                    return null;
                }
            }
        }
    }
}
