// A stand-in for the fax server's REST API, used by 008_Faxapp (the fax client) on this machine. It serves the
// calls the client makes: oauth/Token (client credentials from its own settings, ClientId and ClientSecret),
// api/upload, api/user/search, api/message/delegate, api/mfp/addressbook and api/mfp/contact, from the users and
// address books of the JSON file given at start (--data <file>), keeps what it is sent in memory, pages lists
// (at most 200 a page) and refuses an api call without a bearer token that it gave.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace FaxServer
{
    public class Contact
    {
        public string displayName { get; set; }
        public string companyName { get; set; }
        public string address { get; set; }
    }

    public class AddressBook
    {
        public int addrBookID { get; set; }
        public string addrBookName { get; set; }
        public List<Contact> contacts { get; set; } = new();
    }

    public class User
    {
        public string userName { get; set; }
        public string preferredAddress { get; set; }
        public List<AddressBook> addressBooks { get; set; } = new();
    }

    public class Pagination
    {
        public int nItems { get; set; }
        public int pageNo { get; set; }
    }

    //body of the paged calls
    public class ListRequest
    {
        public string login { get; set; }
        public string addrBookName { get; set; }
        public int addrBookID { get; set; }
        public Pagination pagination { get; set; } = new();
    }

    //what the server holds: users and address books from the data file, then tokens, uploads and messages
    public class Store
    {
        public List<User> users { get; set; } = new();
        public ConcurrentDictionary<string, bool> Tokens { get; } = new();
        public ConcurrentDictionary<string, (string FileName, byte[] Bytes)> Uploads { get; } = new();
        public List<JsonObject> Messages { get; } = new();
    }

    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            Store store = JsonSerializer.Deserialize<Store>(File.ReadAllText(builder.Configuration["data"]), JsonSerializerOptions.Web);
            int addrBookID = 0;
            foreach (AddressBook book in store.users.SelectMany(u => u.addressBooks)) book.addrBookID = ++addrBookID;
            builder.Services.AddSingleton(store);
            WebApplication app = builder.Build();

            app.Use(async (context, next) =>
            {
                string authorization = context.Request.Headers.Authorization;
                if (context.Request.Path.StartsWithSegments("/api")
                    && !(authorization != null && authorization.StartsWith("Bearer ") && store.Tokens.ContainsKey(authorization.Substring(7))))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next(context);
            });

            app.MapPost("/oauth/Token", async (HttpRequest request, IConfiguration settings) =>
            {
                IFormCollection form = await request.ReadFormAsync();
                if (form["grant_type"] != "client_credentials" || form["client_id"] != settings["ClientId"] || form["client_secret"] != settings["ClientSecret"])
                    return Results.Json(new { error = "invalid_client" }, statusCode: StatusCodes.Status401Unauthorized);
                string token = Guid.NewGuid().ToString("N");
                store.Tokens[token] = true;
                // Tokens never expire in this stub. OAuth 2.0 defines expires_in as the token's
                // lifetime in seconds, but the 3600 reported here is never enforced, so a token
                // stays accepted until the process stops.
                return Results.Json(new { access_token = token, token_type = "bearer", expires_in = 3600 });
            });

            app.MapPost("/api/upload", async (HttpRequest request) =>
            {
                IFormFile file = (await request.ReadFormAsync()).Files["file"];
                if (file == null) return Results.BadRequest(new { message = "No file." });
                using MemoryStream bytes = new();
                await file.CopyToAsync(bytes);
                string id = Guid.NewGuid().ToString("N");
                store.Uploads[id] = (file.FileName, bytes.ToArray());
                return Results.Json(new { data = new[] { new { id, fileName = file.FileName } } });
            });

            app.MapPost("/api/user/search", (ListRequest body) =>
                Paged(store.users.Select(u => new { u.userName, u.preferredAddress }), body.pagination));

            app.MapPost("/api/message/delegate", (JsonObject body) =>
            {
                JsonObject message = body["data"].AsObject();
                foreach (JsonNode document in message["docInfo"].AsArray())
                    if (!store.Uploads.ContainsKey((string)document["id"]))
                        return Results.BadRequest(new { message = "Unknown document " + document["id"] + "." });
                int number;
                lock (store.Messages)
                {
                    store.Messages.Add(message);
                    number = store.Messages.Count;
                }
                return Results.Json(new { message = "Message " + number + " queued for " + message["recipientInfo"].AsArray().Count + " recipient(s)." });
            });

            app.MapPost("/api/mfp/addressbook", (ListRequest body) =>
                Paged(store.users.Where(u => u.userName == body.login).SelectMany(u => u.addressBooks)
                    .Where(b => b.addrBookName == body.addrBookName).Select(b => new { b.addrBookID, b.addrBookName }), body.pagination));

            app.MapPost("/api/mfp/contact", (ListRequest body) =>
            {
                AddressBook book = store.users.SelectMany(u => u.addressBooks).FirstOrDefault(b => b.addrBookID == body.addrBookID);
                return book == null ? Results.NotFound() : Paged(book.contacts, body.pagination);
            });

            return app;
        }

        //one page of a list, at most 200 items
        private static IResult Paged<T>(IEnumerable<T> items, Pagination pagination)
        {
            List<T> all = items.ToList();
            int nItems = Math.Clamp(pagination.nItems, 1, 200), pageNo = Math.Max(pagination.pageNo, 1);
            return Results.Json(new
            {
                data = new
                {
                    records = all.Skip((pageNo - 1) * nItems).Take(nItems),
                    pagination = new { pageNo, nItems, totalItems = all.Count, hasMorePage = pageNo * nItems < all.Count }
                }
            });
        }
    }
}
