// Stand-in for the mail server's REST API (the outside server that 001's UniMailProvider calls; it
// can't be had here). In memory: users with passwords and access tokens, mailboxes, messages,
// addresses, forwarded addresses and each user's address register. It serves exactly the calls the
// provider makes and answers each with a JSON object in the shape the provider's response classes
// read. A request that carries a token (the X-Access-Token header) must carry a live
// one: an unknown or revoked token is refused. The calls the provider sends with no token (create
// user, list users, recount all quotas, list all addresses) are served as for the server's own admin.
// Start: dotnet run --project stubs/MailServer -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace MailServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        static readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();        // token -> user id
        static readonly Dictionary<string, JsonObject> Users = new Dictionary<string, JsonObject>();
        static readonly Dictionary<string, JsonObject> Addresses = new Dictionary<string, JsonObject>(); // user and forwarded addresses
        static readonly List<JsonObject> Mailboxes = new List<JsonObject>();
        static readonly List<JsonObject> Messages = new List<JsonObject>();
        static readonly List<JsonObject> Register = new List<JsonObject>();                         // address register entries

        public static WebApplication Build(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var gate = new SemaphoreSlim(1);
            app.Use(async (ctx, next) =>
            {
                await gate.WaitAsync();
                try
                {
                    string token = ctx.Request.Headers["X-Access-Token"].FirstOrDefault();
                    if (token != null && !Tokens.ContainsKey(token))
                    {
                        await Fail(403, "Invalid or expired authentication token", "InvalidToken").ExecuteAsync(ctx);
                        return;
                    }
                    ctx.Items["token"] = token;
                    var text = await new System.IO.StreamReader(ctx.Request.Body).ReadToEndAsync();
                    ctx.Items["body"] = text.Length > 0 ? JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject : null;
                    await next();
                    if (!ctx.Response.HasStarted && (ctx.Response.StatusCode == 404 || ctx.Response.StatusCode == 405))
                        await Fail(ctx.Response.StatusCode, "Unknown call " + ctx.Request.Method + " " + ctx.Request.Path, "NotFound").ExecuteAsync(ctx);
                }
                finally { gate.Release(); }
            });

            // Authentication
            app.MapPost("/authenticate", (HttpContext c) =>
            {
                var b = Body(c);
                var user = Users.Values.FirstOrDefault(u => !B(u, "deleted") && (Eq(S(u, "username"), S(b, "username")) || Eq(S(u, "address"), S(b, "username"))));
                if (user == null || S(b, "password") == null || S(user, "password") != S(b, "password") || B(user, "disabled"))
                    return Fail(403, "Authentication failed. Invalid username or password", "AuthFailed");
                if (DateTime.TryParse(S(user, "validAfter"), out var validAfter) && validAfter.ToUniversalTime() > DateTime.UtcNow)
                    return Fail(403, "Password is not yet valid", "AuthFailed");
                string token = null;
                if (B(b, "token"))
                    Tokens[token = NewId() + NewId()] = S(user, "id");
                return Ok(new JsonObject { ["id"] = S(user, "id"), ["username"] = S(user, "username"), ["scope"] = "master", ["require2fa"] = new JsonArray(), ["requirePasswordChange"] = B(user, "requirePasswordChange"), ["token"] = token });
            });
            app.MapDelete("/authenticate", (HttpContext c) =>
            {
                var token = c.Items["token"] as string;
                if (token == null)
                    return Fail(400, "No access token given", "InputValidationError");
                Tokens.Remove(token);
                return Ok();
            });

            // Users
            app.MapPost("/users", (HttpContext c) =>
            {
                var b = Body(c);
                var username = S(b, "username");
                if (string.IsNullOrEmpty(username))
                    return Fail(400, "\"username\" is required", "InputValidationError");
                if (Users.Values.Any(u => Eq(S(u, "username"), username)))
                    return Fail(400, "This username already exists", "UserExistsError");
                var address = S(b, "address");
                if (address != null && Addresses.Values.Any(a => Eq(S(a, "address"), address)))
                    return Fail(400, "This email address already exists", "AddressExistsError");
                var id = NewId();
                var user = (JsonObject)b.DeepClone();
                foreach (var k in new[] { "sess", "ip", "mailboxes", "hashedPassword", "allowUnsafe", "addTagsToAddress" }) user.Remove(k);
                user["id"] = id;
                user["storageUsed"] = 0;
                Users[id] = user;
                if (address != null)
                    AddAddress(id, new JsonObject { ["address"] = address, ["name"] = S(b, "name"), ["main"] = true, ["tags"] = B(b, "addTagsToAddress") ? C(b, "tags") : null });
                NewMailbox(id, "INBOX", null);
                var folders = b["mailboxes"] as JsonObject;
                foreach (var (key, use) in new[] { ("sent", "\\Sent"), ("junk", "\\Junk"), ("drafts", "\\Drafts"), ("trash", "\\Trash") })
                    if (S(folders, key) != null)
                        NewMailbox(id, S(folders, key), use);
                return Ok(new JsonObject { ["id"] = id });
            });
            app.MapGet("/users", () =>
            {
                var results = new JsonArray();
                foreach (var u in Users.Values.Where(u => !B(u, "deleted")))
                    results.Add(new JsonObject
                    {
                        ["id"] = S(u, "id"), ["username"] = S(u, "username"), ["name"] = S(u, "name"), ["address"] = S(u, "address"),
                        ["tags"] = C(u, "tags"), ["targets"] = new JsonArray(), ["enabled2fa"] = new JsonArray(),
                        ["autoreply"] = false, ["encryptMessages"] = B(u, "encryptMessages"), ["encryptForwarded"] = B(u, "encryptForwarded"),
                        ["quota"] = Quota(N(u, "quota"), N(u, "storageUsed")), ["hasPasswordSet"] = S(u, "password") != null,
                        ["activated"] = true, ["disabled"] = B(u, "disabled"), ["suspended"] = B(u, "suspended")
                    });
                return Ok(new JsonObject { ["total"] = results.Count, ["page"] = 1, ["previousCursor"] = false, ["nextCursor"] = false, ["results"] = results });
            });
            app.MapGet("/users/resolve/{username}", (string username) =>
            {
                var user = Users.Values.FirstOrDefault(u => !B(u, "deleted") && Eq(S(u, "username"), username));
                return user == null ? Fail(404, "This user does not exist", "UserNotFound") : Ok(new JsonObject { ["id"] = S(user, "id") });
            });
            app.MapGet("/users/{id}", (string id) => WithUser(id, u => Ok(new JsonObject
            {
                ["id"] = id, ["username"] = S(u, "username"), ["name"] = S(u, "name"), ["address"] = S(u, "address"),
                ["language"] = S(u, "language"), ["retention"] = N(u, "retention"), ["enabled2fa"] = new JsonArray(), ["autoreply"] = false,
                ["encryptMessages"] = B(u, "encryptMessages"), ["encryptForwarded"] = B(u, "encryptForwarded"), ["pubKey"] = S(u, "pubKey"),
                ["spamLevel"] = N(u, "spamLevel"), ["keyInfo"] = false, ["metaData"] = Obj(u, "metaData"), ["internalData"] = Obj(u, "internalData"),
                ["targets"] = new JsonArray(),
                ["limits"] = new JsonObject
                {
                    ["quota"] = Quota(N(u, "quota"), N(u, "storageUsed")), ["recipients"] = Quota(N(u, "recipients"), 0),
                    ["forwards"] = Quota(N(u, "forwards"), 0), ["received"] = Quota(N(u, "receivedMax"), 0),
                    ["imapUpload"] = Quota(N(u, "imapMaxUpload"), 0), ["imapDownload"] = Quota(N(u, "imapMaxDownload"), 0),
                    ["pop3Download"] = Quota(N(u, "pop3MaxDownload"), 0), ["pop3MaxMessages"] = Quota(N(u, "pop3MaxMessages"), 0),
                    ["imapMaxConnections"] = Quota(N(u, "imapMaxConnections"), 0)
                },
                ["tags"] = C(u, "tags"), ["fromWhitelist"] = C(u, "fromWhitelist"), ["disabledScopes"] = C(u, "disabledScopes"),
                ["hasPasswordSet"] = S(u, "password") != null, ["activated"] = true, ["disabled"] = B(u, "disabled"), ["suspended"] = B(u, "suspended")
            })));
            app.MapPut("/users/{id}", (HttpContext c, string id) => WithUser(id, u =>
            {
                var b = Body(c);
                if (S(b, "existingPassword") != null && S(b, "existingPassword") != S(u, "password"))
                    return Fail(403, "Password verification failed", "AuthFailed");
                foreach (var p in b.Where(p => p.Value != null && !new[] { "existingPassword", "hashedPassword", "allowUnsafe", "disable2fa", "sess", "ip" }.Contains(p.Key)).ToList())
                    u[p.Key] = p.Value.DeepClone();
                return Ok();
            }));
            app.MapDelete("/users/{id}", (string id) => WithUser(id, u =>
            {
                u["deleted"] = true;
                u["deleteAfter"] = DateTime.UtcNow.ToString("o");
                u["task"] = NewId();
                var deleted = Addresses.Values.Count(a => S(a, "user") == id);
                return Ok(new JsonObject { ["user"] = id, ["addresses"] = new JsonObject { ["deleted"] = deleted }, ["deleteAfter"] = S(u, "deleteAfter"), ["task"] = S(u, "task") });
            }));
            app.MapPost("/users/{id}/restore", (string id) =>
            {
                if (!Users.TryGetValue(id, out var u) || !B(u, "deleted"))
                    return Fail(404, "No deleted user found", "UserNotFound");
                u["deleted"] = false;
                return Ok(new JsonObject { ["id"] = id });
            });
            app.MapPut("/users/{id}/logout", (string id) => WithUser(id, u =>
            {
                foreach (var t in Tokens.Where(t => t.Value == id).ToList()) Tokens.Remove(t.Key);
                return Ok();
            }));
            app.MapPost("/users/{id}/quota/reset", (string id) => WithUser(id, u =>
            {
                var previous = N(u, "storageUsed");
                return Ok(new JsonObject { ["storageUsed"] = Recount(u), ["previousStorageUsed"] = previous });
            }));
            app.MapPost("/quota/reset", () =>
            {
                var live = Users.Values.Where(u => !B(u, "deleted")).ToList();
                var previous = live.Sum(u => N(u, "storageUsed"));
                return Ok(new JsonObject { ["storageUsed"] = live.Sum(Recount), ["previousStorageUsed"] = previous });
            });
            app.MapPost("/users/{id}/password/reset", (HttpContext c, string id) => WithUser(id, u =>
            {
                var b = Body(c);
                var password = NewId().Substring(0, 12);
                u["password"] = password;
                u["requirePasswordChange"] = true;
                u["validAfter"] = S(b, "validAfter") ?? DateTime.UtcNow.ToString("o");
                return Ok(new JsonObject { ["password"] = password, ["validAfter"] = S(u, "validAfter") });
            }));

            // Mailboxes
            app.MapGet("/users/{id}/mailboxes", (string id) => WithUser(id, u =>
                Ok(new JsonObject { ["results"] = new JsonArray(Mailboxes.Where(m => S(m, "user") == id).Select(MailboxJson).ToArray()) })));
            app.MapPost("/users/{id}/mailboxes", (HttpContext c, string id) => WithUser(id, u =>
            {
                var b = Body(c);
                if (string.IsNullOrEmpty(S(b, "path")))
                    return Fail(400, "\"path\" is required", "InputValidationError");
                if (Mailboxes.Any(m => S(m, "user") == id && S(m, "path") == S(b, "path")))
                    return Fail(400, "Mailbox creation failed with code ALREADYEXISTS", "ALREADYEXISTS");
                var mailbox = NewMailbox(id, S(b, "path"), null);
                mailbox["hidden"] = B(b, "hidden");
                mailbox["retention"] = N(b, "retention");
                return Ok(new JsonObject { ["id"] = S(mailbox, "id") });
            }));
            app.MapGet("/users/{id}/mailboxes/{mailbox}", (string id, string mailbox) => WithMailbox(id, mailbox, m => Ok(MailboxJson(m))));
            app.MapPut("/users/{id}/mailboxes/{mailbox}", (HttpContext c, string id, string mailbox) => WithMailbox(id, mailbox, m =>
            {
                var b = Body(c);
                var path = S(b, "path");
                if (path != null && path != S(m, "path"))
                {
                    if (S(m, "path") == "INBOX" || Mailboxes.Any(o => S(o, "user") == id && S(o, "path") == path))
                        return Fail(400, "Mailbox rename failed with code ALREADYEXISTS", "ALREADYEXISTS");
                    m["path"] = path;
                    m["name"] = path.Split('/').Last();
                }
                m["hidden"] = B(b, "hidden");
                m["retention"] = N(b, "retention");
                m["subscribed"] = B(b, "subscribed");
                m["modifyIndex"] = N(m, "modifyIndex") + 1;
                return Ok();
            }));
            app.MapDelete("/users/{id}/mailboxes/{mailbox}", (string id, string mailbox) => WithMailbox(id, mailbox, m =>
            {
                if (S(m, "path") == "INBOX" || S(m, "specialUse") != null)
                    return Fail(400, "Mailbox deletion failed with code CANNOT", "CANNOT");
                Mailboxes.Remove(m);
                Messages.RemoveAll(x => S(x, "mailbox") == S(m, "id"));
                return Ok();
            }));

            // Messages
            app.MapPost("/users/{id}/mailboxes/{mailbox}/messages", (HttpContext c, string id, string mailbox) => WithMailbox(id, mailbox, m =>
            {
                var b = Body(c);
                var message = Store(m, b, !B(b, "unseen"), B(b, "draft"));
                return Ok(new JsonObject { ["message"] = new JsonObject { ["id"] = N(message, "id"), ["mailbox"] = S(m, "id") } });
            }));
            app.MapGet("/users/{id}/mailboxes/{mailbox}/messages", (string id, string mailbox) => WithMailbox(id, mailbox, m =>
                MessageList(Messages.Where(x => S(x, "mailbox") == S(m, "id")), S(m, "specialUse"))));
            app.MapGet("/users/{id}/search", (string id) => WithUser(id, u => MessageList(Messages.Where(x => S(x, "user") == id), null)));
            app.MapGet("/users/{id}/mailboxes/{mailbox}/messages/{message}", (string id, string mailbox, long message) => WithMessage(id, mailbox, message, x =>
            {
                var o = (JsonObject)x.DeepClone();
                foreach (var k in new[] { "raw", "headers", "mailboxUid" }) o.Remove(k);
                o["html"] = S(x, "html") != null ? new JsonArray(S(x, "html")) : new JsonArray();
                o["references"] = new JsonArray();
                o["contentType"] = ContentType(x);
                return Ok(o);
            }));
            app.MapPut("/users/{id}/mailboxes/{mailbox}/messages", (HttpContext c, string id, string mailbox) => WithMailbox(id, mailbox, m =>
            {
                var b = Body(c);
                var selected = Messages.Where(x => S(x, "mailbox") == S(m, "id") && Selects(S(b, "message"), N(x, "id"))).ToList();
                var ids = new JsonArray();
                if (S(b, "moveTo") != null)
                {
                    var target = Mailboxes.FirstOrDefault(t => S(t, "user") == id && S(t, "id") == S(b, "moveTo"));
                    if (target == null)
                        return Fail(404, "Target mailbox was not found", "NoSuchMailbox");
                    foreach (var x in selected)
                    {
                        x["mailbox"] = S(target, "id");
                        x["id"] = NextUid(target);
                        ids.Add(N(x, "id").ToString());
                    }
                    return Ok(new JsonObject { ["mailbox"] = S(target, "id"), ["id"] = ids, ["updated"] = selected.Count });
                }
                foreach (var x in selected)
                {
                    x["seen"] = B(b, "seen");
                    x["flagged"] = B(b, "flagged");
                    x["draft"] = B(b, "draft");
                    x["expires"] = S(b, "expires");
                    ids.Add(N(x, "id").ToString());
                }
                return Ok(new JsonObject { ["id"] = ids, ["updated"] = selected.Count });
            }));
            app.MapDelete("/users/{id}/mailboxes/{mailbox}/messages/{message}", (string id, string mailbox, long message) => WithMessage(id, mailbox, message, x =>
            {
                Messages.Remove(x);
                return Ok();
            }));

            // Submit for delivery
            app.MapPost("/users/{id}/submit", (HttpContext c, string id) => WithUser(id, u =>
            {
                var b = Body(c);
                var draft = B(b, "isDraft");
                var mailbox = Mailboxes.FirstOrDefault(m => S(m, "user") == id && S(m, "id") == S(b, "mailbox"))
                    ?? Mailboxes.FirstOrDefault(m => S(m, "user") == id && S(m, "specialUse") == (draft ? "\\Drafts" : "\\Sent"))
                    ?? Mailboxes.First(m => S(m, "user") == id && S(m, "path") == "INBOX");
                var envelope = b["envelope"] as JsonObject;
                var recipients = (envelope?["to"] as JsonArray ?? new JsonArray(new[] { "to", "cc", "bcc" }.SelectMany(k => (b[k] as JsonArray ?? new JsonArray()).Select(r => r?.DeepClone())).ToArray()))
                    .Where(r => S(r, "address") != null)
                    .Select(r => (JsonNode)new JsonObject { ["value"] = S(r, "address"), ["formatted"] = S(r, "name") != null ? $"{S(r, "name")} <{S(r, "address")}>" : S(r, "address") });
                var message = Store(mailbox, b, true, draft);
                message["envelope"] = new JsonObject { ["from"] = S(envelope?["from"], "address") ?? S(b["from"], "address"), ["rcpt"] = new JsonArray(recipients.ToArray()) };
                var reference = b["reference"] as JsonObject;
                var original = Messages.FirstOrDefault(x => S(x, "mailbox") == S(reference, "mailbox") && N(x, "id") == N(reference, "id"));
                if (original != null)
                    original[S(reference, "action") == "forward" ? "forwarded" : "answered"] = true;
                // The stub returns a queue id but delivers nothing. A submitted message is only
                // stored in the chosen mailbox, whereas a mail server's submit queues the message
                // for delivery to its recipients.
                var queueId = draft || B(b, "uploadOnly") ? null : NewId();
                return Ok(new JsonObject { ["message"] = new JsonObject { ["mailbox"] = S(mailbox, "id"), ["id"] = N(message, "id"), ["queueId"] = queueId } });
            }));

            // Addresses
            app.MapPost("/users/{id}/addresses", (HttpContext c, string id) => WithUser(id, u =>
            {
                var b = Body(c);
                var address = S(b, "address");
                if (address == null || !address.Contains('@'))
                    return Fail(400, "\"address\" must be a valid email", "InputValidationError");
                if (Addresses.Values.Any(a => Eq(S(a, "address"), address)))
                    return Fail(400, "This email address already exists", "AddressExistsError");
                return Ok(new JsonObject { ["id"] = S(AddAddress(id, b), "id") });
            }));
            app.MapGet("/users/{id}/addresses", (string id) => WithUser(id, u =>
                Ok(new JsonObject { ["results"] = new JsonArray(Addresses.Values.Where(a => S(a, "user") == id).Select(AddressJson).ToArray()) })));
            app.MapGet("/users/{id}/addresses/{address}", (string id, string address) => WithAddress(id, address, a => Ok(AddressJson(a))));
            app.MapPut("/users/{id}/addresses/{address}", (HttpContext c, string id, string address) => WithAddress(id, address, a =>
            {
                var b = Body(c);
                var renamed = S(b, "address");
                if (renamed != null && !Eq(renamed, S(a, "address")) && Addresses.Values.Any(o => Eq(S(o, "address"), renamed)))
                    return Fail(400, "This email address already exists", "AddressExistsError");
                foreach (var k in new[] { "address", "name", "tags", "metaData", "internalData" })
                    if (b[k] != null) a[k] = b[k].DeepClone();
                if (B(b, "main"))
                    SetMain(a);
                else if (B(a, "main"))
                    Users[id]["address"] = S(a, "address");
                return Ok();
            }));
            app.MapDelete("/users/{id}/addresses/{address}", (string id, string address) => WithAddress(id, address, a =>
            {
                if (B(a, "main"))
                    return Fail(400, "Trying to delete main address. Set a new main address first", "NotPermitted");
                Addresses.Remove(S(a, "id"));
                return Ok();
            }));
            app.MapGet("/addresses", () =>
            {
                var results = new JsonArray(LiveAddresses().Select(AddressJson).ToArray());
                return Ok(new JsonObject { ["total"] = results.Count, ["page"] = 1, ["previousCursor"] = false, ["nextCursor"] = false, ["results"] = results });
            });
            app.MapGet("/addresses/resolve/{address}", (string address) =>
            {
                var a = LiveAddresses().FirstOrDefault(x => S(x, "id") == address || Eq(S(x, "address"), address));
                return a == null ? Fail(404, "Invalid or unknown address", "AddressNotFound") : Ok(AddressJson(a));
            });

            // Forwarded addresses
            app.MapPost("/addresses/forwarded", (HttpContext c) =>
            {
                var b = Body(c);
                var address = S(b, "address");
                if (address == null || !address.Contains('@'))
                    return Fail(400, "\"address\" must be a valid email", "InputValidationError");
                if (Addresses.Values.Any(a => Eq(S(a, "address"), address)))
                    return Fail(400, "This email address already exists", "AddressExistsError");
                var id = NewId();
                var forward = (JsonObject)b.DeepClone();
                forward.Remove("allowWildcard");
                forward["id"] = id;
                forward["forwarded"] = true;
                forward["forwardedDisabled"] = false;
                forward["targets"] = new JsonArray();
                forward["created"] = DateTime.UtcNow.ToString("o");
                Addresses[id] = forward;
                return Ok(new JsonObject { ["id"] = id });
            });
            app.MapGet("/addresses/forwarded/{address}", (string address) => WithForward(address, a =>
            {
                var o = AddressJson(a);
                o["limits"] = new JsonObject { ["forwards"] = Quota(N(a, "forwards"), 0) };
                return Ok(o);
            }));
            app.MapPut("/addresses/forwarded/{address}", (HttpContext c, string address) => WithForward(address, a =>
            {
                var b = Body(c);
                var renamed = S(b, "address");
                if (renamed != null && !Eq(renamed, S(a, "address")) && Addresses.Values.Any(o => Eq(S(o, "address"), renamed)))
                    return Fail(400, "This email address already exists", "AddressExistsError");
                foreach (var p in b.Where(p => p.Value != null).ToList())
                    a[p.Key] = p.Value.DeepClone();
                return Ok();
            }));
            app.MapDelete("/addresses/forwarded/{address}", (string address) => WithForward(address, a =>
            {
                Addresses.Remove(S(a, "id"));
                return Ok();
            }));
            app.MapPut("/addresses/renameDomain", (HttpContext c) =>
            {
                var b = Body(c);
                string oldDomain = S(b, "oldDomain"), newDomain = S(b, "newDomain");
                if (string.IsNullOrEmpty(oldDomain) || string.IsNullOrEmpty(newDomain))
                    return Fail(400, "\"oldDomain\" and \"newDomain\" are required", "InputValidationError");
                int addresses = 0, users = 0;
                foreach (var a in Addresses.Values.Where(a => S(a, "address")?.EndsWith("@" + oldDomain, StringComparison.OrdinalIgnoreCase) == true))
                {
                    var renamed = S(a, "address").Substring(0, S(a, "address").Length - oldDomain.Length) + newDomain;
                    var user = S(a, "user") != null && Users.TryGetValue(S(a, "user"), out var u) && Eq(S(u, "address"), S(a, "address")) ? u : null;
                    a["address"] = renamed;
                    addresses++;
                    if (user != null) { user["address"] = renamed; users++; }
                }
                return Ok(new JsonObject { ["modifiedAddresses"] = addresses, ["modifiedUsers"] = users, ["modifiedDkim"] = 0, ["modifiedAliases"] = 0 });
            });

            // Address register: the addresses met in a user's stored and sent messages
            app.MapGet("/users/{id}/addressregister", (HttpContext c, string id) => WithUser(id, u =>
            {
                string query = c.Request.Query["query"];
                if (string.IsNullOrEmpty(query))
                    return Fail(400, "\"query\" is required", "InputValidationError");
                var limit = int.TryParse(c.Request.Query["limit"], out var l) ? l : 20;
                var found = Register.Where(r => S(r, "user") == id && ((S(r, "name") ?? "").Contains(query, StringComparison.OrdinalIgnoreCase) || S(r, "address").Contains(query, StringComparison.OrdinalIgnoreCase)))
                    .Take(limit).Select(r => (JsonNode)new JsonObject { ["id"] = S(r, "id"), ["name"] = S(r, "name"), ["address"] = S(r, "address") });
                return Ok(new JsonObject { ["results"] = new JsonArray(found.ToArray()) });
            }));
            return app;
        }

        static IResult Ok(JsonObject o = null)
        {
            o = o ?? new JsonObject();
            o["success"] = true;
            return Results.Json(o);
        }

        static IResult Fail(int status, string error, string code)
        {
            return Results.Json(new JsonObject { ["success"] = false, ["error"] = error, ["code"] = code }, statusCode: status);
        }

        static IResult WithUser(string id, Func<JsonObject, IResult> f)
        {
            return Users.TryGetValue(id, out var u) && !B(u, "deleted") ? f(u) : Fail(404, "This user does not exist", "UserNotFound");
        }

        static IResult WithMailbox(string id, string mailbox, Func<JsonObject, IResult> f)
        {
            return WithUser(id, u =>
            {
                var m = Mailboxes.FirstOrDefault(x => S(x, "user") == id && S(x, "id") == mailbox);
                return m == null ? Fail(404, "Mailbox was not found", "NoSuchMailbox") : f(m);
            });
        }

        static IResult WithMessage(string id, string mailbox, long message, Func<JsonObject, IResult> f)
        {
            return WithMailbox(id, mailbox, m =>
            {
                var x = Messages.FirstOrDefault(o => S(o, "mailbox") == mailbox && N(o, "id") == message);
                return x == null ? Fail(404, "Requested message was not found", "MessageNotFound") : f(x);
            });
        }

        static IResult WithAddress(string id, string address, Func<JsonObject, IResult> f)
        {
            return WithUser(id, u => Addresses.TryGetValue(address, out var a) && S(a, "user") == id ? f(a) : Fail(404, "Invalid or unknown address", "AddressNotFound"));
        }

        static IResult WithForward(string address, Func<JsonObject, IResult> f)
        {
            return Addresses.TryGetValue(address, out var a) && B(a, "forwarded") ? f(a) : Fail(404, "Invalid or unknown address", "AddressNotFound");
        }

        static IEnumerable<JsonObject> LiveAddresses()
        {
            return Addresses.Values.Where(a => S(a, "user") == null || !B(Users[S(a, "user")], "deleted"));
        }

        static JsonObject AddAddress(string user, JsonObject b)
        {
            var a = new JsonObject
            {
                ["id"] = NewId(), ["address"] = S(b, "address"), ["name"] = S(b, "name"), ["user"] = user, ["main"] = false,
                ["tags"] = C(b, "tags"), ["metaData"] = C(b, "metaData"), ["internalData"] = C(b, "internalData"),
                ["forwarded"] = false, ["created"] = DateTime.UtcNow.ToString("o")
            };
            Addresses[S(a, "id")] = a;
            if (B(b, "main") || S(Users[user], "address") == null)
                SetMain(a);
            return a;
        }

        static void SetMain(JsonObject a)
        {
            foreach (var o in Addresses.Values.Where(o => S(o, "user") == S(a, "user")))
                o["main"] = o == a;
            Users[S(a, "user")]["address"] = S(a, "address");
        }

        static JsonObject AddressJson(JsonObject a)
        {
            var o = (JsonObject)a.DeepClone();
            o["metaData"] = Obj(a, "metaData");
            o["internalData"] = Obj(a, "internalData");
            return o;
        }

        static JsonObject NewMailbox(string user, string path, string specialUse)
        {
            var m = new JsonObject
            {
                ["id"] = NewId(), ["user"] = user, ["name"] = path.Split('/').Last(), ["path"] = path, ["specialUse"] = specialUse,
                ["modifyIndex"] = 0, ["subscribed"] = true, ["hidden"] = false, ["retention"] = 0, ["uidNext"] = 1
            };
            Mailboxes.Add(m);
            return m;
        }

        static JsonObject MailboxJson(JsonObject m)
        {
            var o = (JsonObject)m.DeepClone();
            o.Remove("uidNext");
            o.Remove("user");
            o["total"] = Messages.Count(x => S(x, "mailbox") == S(m, "id"));
            o["unseen"] = Messages.Count(x => S(x, "mailbox") == S(m, "id") && !B(x, "seen"));
            return o;
        }

        static long NextUid(JsonObject mailbox)
        {
            var uid = N(mailbox, "uidNext");
            mailbox["uidNext"] = uid + 1;
            return uid;
        }

        // Stores a message sent by upload or submit in the mailbox, and notes its addresses in the register.
        static JsonObject Store(JsonObject mailbox, JsonObject b, bool seen, bool draft)
        {
            var attachments = new JsonArray();
            long size = Encoding.UTF8.GetByteCount((S(b, "raw") ?? "") + S(b, "subject") + S(b, "text") + S(b, "html"));
            foreach (var a in (b["attachments"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var bytes = (S(a, "content") ?? "").Length * 3 / 4;
                size += bytes;
                attachments.Add(new JsonObject
                {
                    ["id"] = "ATT" + (attachments.Count + 1).ToString("00000"), ["hash"] = NewId(), ["filename"] = S(a, "filename"),
                    ["contentType"] = S(a, "contentType"), ["disposition"] = "attachment", ["transferEncoding"] = "base64",
                    ["related"] = S(a, "cid") != null, ["sizeKb"] = (bytes + 1023) / 1024
                });
            }
            var message = new JsonObject
            {
                ["id"] = NextUid(mailbox), ["mailbox"] = S(mailbox, "id"), ["thread"] = NewId(), ["user"] = S(mailbox, "user"),
                ["from"] = C(b, "from"), ["to"] = C(b, "to") ?? new JsonArray(), ["cc"] = C(b, "cc") ?? new JsonArray(), ["bcc"] = C(b, "bcc") ?? new JsonArray(),
                ["subject"] = S(b, "subject"), ["messageId"] = "<" + NewId() + "@mailserver.stub>", ["date"] = DateTime.UtcNow.ToString("o"),
                ["expires"] = null, ["size"] = size, ["seen"] = seen, ["deleted"] = false, ["flagged"] = B(b, "flagged"), ["draft"] = draft,
                ["answered"] = false, ["forwarded"] = false, ["html"] = S(b, "html"), ["text"] = S(b, "text"), ["attachments"] = attachments,
                ["metaData"] = C(b, "metaData") ?? C(b, "meta"), ["raw"] = S(b, "raw"), ["headers"] = C(b, "headers")
            };
            Messages.Add(message);
            foreach (var person in new[] { "from", "to", "cc", "bcc" }.SelectMany(k => message[k] is JsonArray list ? list.ToArray() : new[] { message[k] }))
                if (S(person, "address") != null && !Register.Any(r => S(r, "user") == S(mailbox, "user") && Eq(S(r, "address"), S(person, "address"))))
                    Register.Add(new JsonObject { ["id"] = NewId(), ["user"] = S(mailbox, "user"), ["name"] = S(person, "name"), ["address"] = S(person, "address") });
            return message;
        }

        static IResult MessageList(IEnumerable<JsonObject> messages, string specialUse)
        {
            var results = new JsonArray();
            foreach (var x in messages.OrderByDescending(x => S(x, "date")))
            {
                var o = new JsonObject();
                foreach (var k in new[] { "id", "mailbox", "thread", "from", "to", "cc", "bcc", "messageId", "subject", "date", "size", "seen", "deleted", "flagged", "draft", "answered", "forwarded", "text" })
                    o[k] = C(x, k);
                o["from"] ??= new JsonObject();
                o["attachments"] = (x["attachments"] as JsonArray)?.Count > 0;
                o["references"] = new JsonArray();
                o["contentType"] = ContentType(x);
                results.Add(o);
            }
            return Ok(new JsonObject { ["total"] = results.Count, ["page"] = 1, ["previousCursor"] = false, ["nextCursor"] = false, ["specialUse"] = specialUse, ["results"] = results });
        }

        static JsonObject ContentType(JsonObject x)
        {
            return new JsonObject { ["value"] = (x["attachments"] as JsonArray)?.Count > 0 ? "multipart/mixed" : S(x, "html") != null ? "multipart/alternative" : "text/plain" };
        }

        // A message selector as the server takes it: "5", "1:3", "2:*" or a comma list of these.
        static bool Selects(string selector, long id)
        {
            foreach (var part in (selector ?? "").Split(','))
            {
                var range = part.Trim().Split(':');
                if (long.TryParse(range[0], out var from) && (range.Length == 1 ? id == from : id >= from && (range[1] == "*" || (long.TryParse(range[1], out var to) && id <= to))))
                    return true;
            }
            return false;
        }

        static long Recount(JsonObject user)
        {
            var used = Messages.Where(x => S(x, "user") == S(user, "id")).Sum(x => N(x, "size"));
            user["storageUsed"] = used;
            return used;
        }

        static JsonObject Quota(long allowed, long used)
        {
            return new JsonObject { ["allowed"] = allowed, ["used"] = used, ["ttl"] = false };
        }

        static JsonObject Body(HttpContext c)
        {
            return c.Items["body"] as JsonObject ?? new JsonObject();
        }

        static string S(JsonNode n, string k)
        {
            return (n as JsonObject)?[k] is JsonValue v && v.TryGetValue<string>(out var s) ? s : null;
        }

        static bool B(JsonNode n, string k)
        {
            return (n as JsonObject)?[k] is JsonValue v && v.TryGetValue<bool>(out var b) && b;
        }

        static long N(JsonNode n, string k)
        {
            return (n as JsonObject)?[k] is JsonValue v && long.TryParse(v.ToJsonString(), out var l) ? l : 0;
        }

        static JsonNode C(JsonNode n, string k)
        {
            return (n as JsonObject)?[k]?.DeepClone();
        }

        static JsonNode Obj(JsonNode n, string k)
        {
            return (n as JsonObject)?[k] is JsonObject o ? o.DeepClone() : new JsonObject();
        }

        static bool Eq(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }
    }
}
