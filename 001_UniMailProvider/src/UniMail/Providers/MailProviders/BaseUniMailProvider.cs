using System;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using UniMail.Core.Enums;
using UniMail.Data;
using UniMail.Helpers.Api.Requests;

namespace UniMail.Providers.MailProviders
{
    /// <summary>
    /// Builds the requests of the UniMail provider: the mail server's base URL comes from
    /// "UniMail:BaseUrl" in the program's appsettings.json (or the UniMail__BaseUrl environment
    /// variable), and the caller's token, when there is one, goes in the X-Access-Token header.
    /// </summary>
    public class BaseUniMailProvider : BaseMailProvider
    {
        private static readonly Lazy<string> _baseUrl = new Lazy<string>(() => new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: true)
            .AddEnvironmentVariables()
            .Build()["UniMail:BaseUrl"]);

        protected WebRequest BuildRequest(SelectRequest request, string url, MethodType method, object postData = null)
        {
            var req = new WebRequest(_baseUrl.Value, url, method, postData);
            req.Headers = new Dictionary<string, string>();
            var token = request?.Identity?.GetToken();
            if (!string.IsNullOrEmpty(token))
                req.Headers["X-Access-Token"] = token;
            return req;
        }

        protected WebRequest BuildRequest(string url, MethodType method, object postData = null)
        {
            return BuildRequest(null, url, method, postData);
        }
    }
}
