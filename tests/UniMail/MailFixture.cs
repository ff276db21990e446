/*
 * Starts an in-process mail server on a free port and the mail web API in a test host pointed at
 * it, then offers helpers that call the API and create users. The order in the constructor
 * matters. The server must be started before its URL is known. That URL must be in the environment
 * before the factory builds the host, which reads UniMail__BaseUrl as the UniMail:BaseUrl setting.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the mail-server stand-in on 127.0.0.1 and the mail web API (its own Program) pointed at it.
    /// </summary>
    public sealed class MailFixture : IDisposable
    {
        readonly WebApplication _mailServer;
        readonly WebApplicationFactory<Program> _webApi;
        readonly HttpClient _http;

        public MailFixture()
        {
            _mailServer = MailServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            _mailServer.StartAsync().Wait();
            Environment.SetEnvironmentVariable("UniMail__BaseUrl", _mailServer.Urls.First());
            _webApi = new WebApplicationFactory<Program>();
            // CreateClient builds the test host, so the environment variable set above is already
            // in place.
            _http = _webApi.CreateClient();
        }

        /// <summary>Calls api/UniMail/{path}; the user, when given, goes in the username/password headers.</summary>
        public async Task<JObject> Call(string method, string path, MailUser user = null, object body = null)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), "/api/UniMail/" + path);
            if (user != null)
            {
                request.Headers.Add("username", user.Name);
                request.Headers.Add("password", user.Password);
            }
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = await _http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            // Every call must return a success status. Error results are checked by the tests in
            // the returned body.
            Assert.True(response.IsSuccessStatusCode, $"{method} {path}: {(int)response.StatusCode} {text}");
            // DateParseHandling.None keeps date strings exactly as sent, so tests compare them as
            // text.
            return JsonConvert.DeserializeObject<JObject>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        /// <summary>Creates a user with a unique name and the address name@domain.</summary>
        public async Task<MailUser> NewUser(object extra = null, string domain = "example.test")
        {
            // A name made of u plus ten hex characters keeps users apart between tests that share
            // the server.
            var name = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var body = JObject.FromObject(new { username = name, password = "pw-" + name, name, address = $"{name}@{domain}" });
            if (extra != null)
                body.Merge(JObject.FromObject(extra));
            var created = await Call("POST", "CreateUser", body: body);
            Assert.True((bool)created["success"], created.ToString());
            // The password is rebuilt from the name in the same way it was sent.
            return new MailUser((string)created["id"], name, "pw-" + name);
        }

        public void Dispose()
        {
            _http.Dispose();
            // Disposal runs in order: the client, then the test host, then the server the host was
            // calling.
            _webApi.Dispose();
            _mailServer.StopAsync().Wait();
        }
    }

    public class MailUser
    {
        public MailUser(string id, string name, string password)
        {
            Id = id;
            Name = name;
            Password = password;
        }
        public string Id { get; }
        public string Name { get; }
        public string Password { get; }
        /// <summary>The user as the "…2" endpoints take it in the body.</summary>
        public object Body => new { userName = Name, password = Password };
    }
}
