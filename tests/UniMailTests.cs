/*
 * Each test makes its own users through the shared fixture, so tests share a server but no data.
 * Most operations are covered in two forms. One form takes userId and other ids in the query, with
 * the user's credentials in headers. The "2" form takes the user in the body and names mailboxes
 * by name. Tests mix the two forms so that one form checks the other's effect. Results are read
 * from the JSON body, since Call already fails on any non-success status. The last test skips the
 * server and checks the provider's reply conversion directly.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The mail web API (003 over 001, 002, 004) through its own Program, against the mail-server stand-in.
    /// </summary>
    public class UniMailTests : IClassFixture<MailFixture>
    {
        readonly MailFixture m;

        public UniMailTests(MailFixture fixture)
        {
            m = fixture;
        }

        static object Message(string subject, bool draft = false)
        {
            return new { from = new { name = "Bob", address = "bob@example.test" }, to = new[] { new { name = "Ann", address = "ann@example.test" } }, subject, text = "Hello", draft };
        }

        static JToken Find(JObject list, string key, string value)
        {
            // SingleOrDefault gives null when no result matches and throws when more than one
            // does, so a duplicate also fails the test.
            return list["results"].SingleOrDefault(r => (string)r[key] == value);
        }

        /// <summary>A mail-server reply read as the provider reads it, converted, as the web API answers it.</summary>
        static JObject Converted<T>(string reply, Func<T, object> convert)
        {
            // Reads the reply with RestSharp's JSON serializer, as the provider does, and runs the
            // given Convert. The result is turned into a JObject so tests read it like an API
            // answer.
            return JObject.FromObject(convert(new RestSharp.Serialization.Json.JsonSerializer().Deserialize<T>(new RestSharp.RestResponse { Content = reply })));
        }

        [Fact]
        public async Task Authentication_and_logout()
        {
            var u = await m.NewUser();
            // Setting token to true asks for a token in the answer alongside the id.
            var auth = await m.Call("POST", "AuthenticateUser", body: new { username = u.Name, password = u.Password, token = true });
            Assert.Equal(u.Id, (string)auth["id"]);
            Assert.NotNull((string)auth["token"]);
            // Logout succeeds, and the same credentials still fetch the user afterwards.
            Assert.True((bool)(await m.Call("PUT", "LogoutUser2", body: u.Body))["success"]);
            var user = await m.Call("GET", "GetRegistredUser2", body: u.Body);
            Assert.Equal((u.Id, $"{u.Name}@example.test"), ((string)user["id"], (string)user["address"]));
        }

        [Fact]
        public async Task Credentials_and_mailbox_names_are_checked()
        {
            var u = await m.NewUser();
            // Without header credentials, the call still answers with a success status but carries
            // this error.
            Assert.Equal("UserName and Password Required", (string)(await m.Call("GET", "GetRegistredUser?userId=" + u.Id))["error"]);
            // A wrong password gives success false, both at authentication and when sent as header
            // credentials.
            Assert.False((bool)(await m.Call("POST", "AuthenticateUser", body: new { username = u.Name, password = "wrong", token = true }))["success"]);
            Assert.False((bool)(await m.Call("GET", "GetRegistredUser?userId=" + u.Id, new MailUser(u.Id, u.Name, "wrong")))["success"]);
            // An unknown mailbox name gives an error that names it.
            Assert.Equal("Mail Box with the name Nowhere doesn't exist", (string)(await m.Call("GET", "GetMailbox2?mailBoxName=Nowhere", body: u.Body))["error"]);
        }

        [Fact]
        public async Task Users()
        {
            var u = await m.NewUser();
            // The second user serves only as header credentials for calls made about the first.
            var admin = await m.NewUser();
            // The user list is fetched without credentials and must include the new user.
            Assert.NotNull(Find(await m.Call("GET", "ListRegistredUsers"), "username", u.Name));
            Assert.Equal(u.Id, (string)(await m.Call("GET", "GetUserIdWithUsename?userName=" + u.Name, admin))["id"]);
            // u goes in the headers, and the new name goes in the body.
            Assert.True((bool)(await m.Call("PUT", "UpdateUser2", u, new { name = "Renamed" }))["success"]);
            Assert.Equal("Renamed", (string)(await m.Call("GET", "GetRegistredUser?userId=" + u.Id, admin))["name"]);
            Assert.Equal(u.Id, (string)(await m.Call("DELETE", "DeleteUser2", body: u.Body))["user"]);
            // After deletion, the lookup by id reports failure.
            Assert.False((bool)(await m.Call("GET", "GetRegistredUser?userId=" + u.Id, admin))["success"]);
            // Cancelling the deletion task brings the user back with the name set before the
            // deletion.
            Assert.True((bool)(await m.Call("POST", "CancelUserDeletionTask?userId=" + u.Id, admin, new { }))["success"]);
            Assert.Equal("Renamed", (string)(await m.Call("GET", "GetRegistredUser2", body: u.Body))["name"]);
        }

        [Fact]
        public async Task Quota_and_password()
        {
            var u = await m.NewUser();
            // Structured and raw uploads both count toward storage, so the recalculation reports
            // more than zero used.
            await m.Call("POST", "UploadMessage2?mailBoxName=INBOX", u, Message("Quota"));
            Assert.True((bool)(await m.Call("POST", "UploadMessage2?mailBoxName=INBOX", u, new { raw = "Subject: Raw\r\n\r\nHello" }))["success"]);
            Assert.True((long)(await m.Call("POST", "RecalculateUserquota?userId=" + u.Id, u))["storageUsed"] > 0);
            Assert.True((bool)(await m.Call("POST", "RecalculateQuotaForUsers"))["success"]);
            // validAfter comes back as the same text, because dates are not parsed.
            var reset = await m.Call("POST", "Resetpassword?userId=" + u.Id, u, new { validAfter = "2020-01-01T00:00:00Z" });
            Assert.Equal("2020-01-01T00:00:00Z", (string)reset["validAfter"]);
            // The reset password replaces the old one, and the renewed credentials are the ones
            // that reach the user.
            var renewed = new MailUser(u.Id, u.Name, (string)reset["password"]);
            var user = await m.Call("GET", "GetRegistredUser2", body: renewed.Body);
            // limits.received is an object, and quota.used is read as a long.
            Assert.Equal((u.Id, true, JTokenType.Object), ((string)user["id"], (long)user["limits"]["quota"]["used"] > 0, user["limits"]["received"].Type));
        }

        [Fact]
        public async Task Mailboxes_by_id_and_by_name()
        {
            var u = await m.NewUser();
            var id = (string)(await m.Call("POST", "CreateMailBox2", u, new { path = "Work" }))["id"];
            // The id-based lookup returns the path the mailbox was created with.
            Assert.Equal("Work", (string)(await m.Call("GET", $"GetMailbox?userId={u.Id}&mailBoxId={id}", u))["path"]);
            // The lower-case name "work" still finds the "Work" mailbox, which is then renamed to
            // "Projects".
            Assert.True((bool)(await m.Call("PUT", "UpdateMailbox2?mailBoxName=work", u, new { path = "Projects" }))["success"]);
            // Looking up the new name gives back the same id, so the rename kept the mailbox
            // rather than replacing it.
            Assert.Equal(id, (string)(await m.Call("GET", "GetMailbox2?mailBoxName=Projects", body: u.Body))["id"]);
            Assert.True((bool)(await m.Call("DELETE", "DeleteMailBox2?mailBoxName=Projects", body: u.Body))["success"]);
            // After deletion, the name-based list has no entry with that id.
            Assert.Null(Find(await m.Call("GET", "ListOfMailBoxes2", body: u.Body), "id", id));
            var other = (string)(await m.Call("POST", "CreateMailBox?userId=" + u.Id, u, new { path = "Old" }))["id"];
            Assert.True((bool)(await m.Call("PUT", $"UpdateMailbox?userId={u.Id}&mailBoxId={other}", u, new { path = "Older" }))["success"]);
            // The userId listing reports the mailbox path under "name".
            Assert.Equal("Older", (string)Find(await m.Call("GET", "ListOfMailBoxes?userId=" + u.Id, u), "id", other)["name"]);
            Assert.True((bool)(await m.Call("DELETE", $"DeleteMailBox?userId={u.Id}&mailBoxId={other}", u))["success"]);
        }

        [Fact]
        public async Task Messages_by_id_and_by_name()
        {
            var u = await m.NewUser();
            // The mailbox ids are looked up by name and used afterwards for the id-based calls.
            var inbox = (string)(await m.Call("GET", "GetMailbox2?mailBoxName=INBOX", body: u.Body))["id"];
            var trash = (string)(await m.Call("GET", "GetMailbox2?mailBoxName=Trash", body: u.Body))["id"];
            var first = (int)(await m.Call("POST", $"UploadMessage?userId={u.Id}&mailBoxId={inbox}", u, Message("First")))["message"]["id"];
            var second = (int)(await m.Call("POST", "UploadMessage2?mailBoxName=INBOX", u, Message("Second")))["message"]["id"];
            // The message id is sent as text, and "updated" counts the one message that changed.
            Assert.Equal(1, (int)(await m.Call("PUT", $"UpdateMessage?userId={u.Id}&mailBoxId={inbox}", u, new { message = $"{first}", flagged = true, draft = true, expires = "2030-01-01T00:00:00Z" }))["updated"]);
            var message = await m.Call("GET", $"GetMessage?userId={u.Id}&mailBoxId={inbox}&messageId={first}", u);
            // The expiry stays as the text that was sent, and "mailbox" holds the inbox id.
            Assert.Equal(("First", true, inbox, "2030-01-01T00:00:00Z"), ((string)message["subject"], (bool)message["draft"], (string)message["mailbox"], (string)message["expires"]));
            Assert.Equal("Second", (string)(await m.Call("GET", $"GetMessage2?mailBoxName=INBOX&messageId={second}", body: u.Body))["subject"]);
            Assert.True((bool)Find(await m.Call("GET", $"ListMessageInMailBox?userId={u.Id}&mailBoxId={inbox}", u), "subject", "First")["flagged"]);
            // Moving gives the message a new id in Trash. The single id in the answer is the one
            // the later delete uses.
            var moved = (string)(await m.Call("PUT", "UpdateMessage2?mailBoxName=INBOX", u, new { message = $"{second}", moveTo = trash }))["id"].Single();
            Assert.NotNull(Find(await m.Call("GET", "ListMessageInMailBox2?mailBoxName=Trash", body: u.Body), "subject", "Second"));
            // Both messages are listed for the user, across Inbox and Trash.
            Assert.Equal(2, (await m.Call("GET", "ListMessageOfUser?userId=" + u.Id, u))["results"].Count());
            Assert.True((bool)(await m.Call("DELETE", $"DeleteMesage2?mailBoxName=Trash&messageId={moved}", body: u.Body))["success"]);
            Assert.True((bool)(await m.Call("DELETE", $"DeleteMesage?userId={u.Id}&mailBoxId={inbox}&messageId={first}", u))["success"]);
            // Deleting one message from Trash by name and one from Inbox by id leaves the user
            // with no messages.
            Assert.Empty((await m.Call("GET", "ListMessageOfUser2", body: u.Body))["results"]);
        }

        [Fact]
        public async Task Submit()
        {
            var u = await m.NewUser();
            // A sent message gets a queue id and a copy in Sent.
            var sent = await m.Call("POST", "SubmitMessageForDelivery2", u, Message("Sent"));
            Assert.NotNull((string)sent["message"]["queueId"]);
            Assert.NotNull(Find(await m.Call("GET", "ListMessageInMailBox2?mailBoxName=Sent", body: u.Body), "subject", "Sent"));
            // isDraft skips delivery: there is no queue id, and the message is stored in Drafts.
            var draft = await m.Call("POST", "SubmitMessageForDelivery?userId=" + u.Id, u, new { from = new { address = "x@example.test" }, isDraft = true, subject = "Later" });
            Assert.Null((string)draft["message"]["queueId"]);
            Assert.Equal((string)(await m.Call("GET", "GetMailbox2?mailBoxName=Drafts", body: u.Body))["id"], (string)draft["message"]["mailbox"]);
        }

        [Fact]
        public async Task Addresses()
        {
            var u = await m.NewUser();
            var address = $"alias-{u.Name}@example.test";
            var id = (string)(await m.Call("POST", "CreateAddress?userId=" + u.Id, u, new { address, name = "Alias" }))["id"];
            Assert.Equal(address, (string)(await m.Call("GET", $"GetAddress?userId={u.Id}&addressId={id}", u))["address"]);
            Assert.True((bool)(await m.Call("PUT", $"UpdateAddress?userId={u.Id}&addressId={id}", u, new { name = "Other" }))["success"]);
            Assert.Equal("Other", (string)Find(await m.Call("GET", "ListAddressesOfUser?userId=" + u.Id, u), "id", id)["name"]);
            // Here addressId takes the address text itself. The answer gives the address id and
            // its owning user.
            var information = await m.Call("GET", "AddressInformation?addressId=" + address, u);
            Assert.Equal((id, u.Id), ((string)information["id"], (string)information["user"]));
            // ListAddresses is not limited to u, so the alias is found among all addresses.
            Assert.NotNull(Find(await m.Call("GET", "ListAddresses", u), "address", address));
            Assert.True((bool)(await m.Call("DELETE", $"DeleteAddress?userId={u.Id}&addressId={id}", u))["success"]);
            Assert.Null(Find(await m.Call("GET", "ListAddressesOfUser?userId=" + u.Id, u), "id", id));
        }

        [Fact]
        public async Task Forwards()
        {
            var u = await m.NewUser();
            var address = $"fwd-{u.Name}@example.test";
            var autoreply = new { status = true, subject = "Away", text = "Back soon" };
            // The forwards value is stored as limits.forwards.allowed on the new address.
            var id = (string)(await m.Call("POST", "CreateForwardAddress", u, new { address, name = "Fwd", forwards = 5, autoreply }))["id"];
            var created = await m.Call("GET", "GetForwardAddressInformation?addressId=" + id, u);
            Assert.Equal((5, address, true), ((int)created["limits"]["forwards"]["allowed"], (string)created["address"], (bool)created["autoreply"]["status"]));
            // The update sends forwards and autoreply again, alongside the new name and
            // forwardedDisabled.
            Assert.True((bool)(await m.Call("PUT", "UpdateForwardAddress?addressId=" + id, u, new { name = "Renamed", forwards = 5, autoreply, forwardedDisabled = true }))["success"]);
            var updated = await m.Call("GET", "GetForwardAddressInformation?addressId=" + id, u);
            Assert.Equal(("Renamed", true), ((string)updated["name"], (bool)updated["autoreply"]["status"]));
            // forwardedDisabled shows up in the general address list.
            Assert.True((bool)Find(await m.Call("GET", "ListAddresses", u), "id", id)["forwardedDisabled"]);
            Assert.True((bool)(await m.Call("DELETE", "DeleteForwardAddress?addressId=" + id, u))["success"]);
            // Once the address is deleted, the lookup still answers with a success status but with
            // success false.
            Assert.False((bool)(await m.Call("GET", "GetForwardAddressInformation?addressId=" + id, u))["success"]);
        }

        [Fact]
        public async Task Domain_rename()
        {
            // A fresh domain limits the rename to this one user, so exactly one address and one
            // user change.
            var domain = Guid.NewGuid().ToString("N") + ".test";
            var u = await m.NewUser(domain: domain);
            var renamed = await m.Call("PUT", "RenameDomain", u, new { oldDomain = domain, newDomain = "new-" + domain });
            Assert.Equal(1, (int)renamed["modifiedAddresses"]);
            Assert.Equal(1, (int)renamed["modifiedUsers"]);
            Assert.NotNull(Find(await m.Call("GET", "ListAddressesOfUser?userId=" + u.Id, u), "address", $"{u.Name}@new-{domain}"));
        }

        [Fact]
        public async Task Address_register_lookup_is_sent_as_a_query()
        {
            var u = await m.NewUser();
            // The uploaded message is from bob, which puts bob's address in the register that the
            // query searches.
            await m.Call("POST", "UploadMessage2?mailBoxName=INBOX", u, Message("Hi"));
            var found = await m.Call("GET", $"CommunicationRegistredAddresses?userId={u.Id}&query=bob&limit=5", u);
            // Only bob's address matches the query, within the limit of five.
            Assert.Equal("bob@example.test", (string)found["results"].Single()["address"]);
        }

        [Fact]
        public async Task Logout_leaves_no_revoked_token_in_use()
        {
            var admin = await m.NewUser();
            var u = await m.NewUser();
            await m.Call("GET", "GetRegistredUser2", body: u.Body);
            // Logging u out by id with admin's credentials must break neither user: both
            // authenticate again afterwards.
            Assert.True((bool)(await m.Call("PUT", "LogoutUser?userId=" + u.Id, admin))["success"]);
            Assert.True((bool)(await m.Call("GET", "GetRegistredUser2", body: u.Body))["success"]);
            Assert.True((bool)(await m.Call("GET", "GetRegistredUser2", body: admin.Body))["success"]);
        }

        [Fact]
        public async Task User_is_created_with_its_retention()
        {
            var u = await m.NewUser(new { retention = 86400 });
            // retention is merged into the create body and comes back unchanged as 86400.
            Assert.Equal(86400, (long)(await m.Call("GET", "GetRegistredUser2", body: u.Body))["retention"]);
        }

        [Fact]
        public async Task Failed_mailbox_list_keeps_the_server_error()
        {
            var u = await m.NewUser();
            // The server's error text for an unknown userId reaches the answer unchanged.
            Assert.Equal("This user does not exist", (string)(await m.Call("GET", "ListOfMailBoxes?userId=nobody", u))["error"]);
            await m.Call("DELETE", "DeleteUser2", body: u.Body);
            // Once the user is deleted, the name-based mailbox call returns the same error.
            Assert.Equal("This user does not exist", (string)(await m.Call("GET", "GetMailbox2?mailBoxName=INBOX", body: u.Body))["error"]);
        }

        [Fact]
        public async Task Client_metadata_reaches_the_server_as_sent()
        {
            var u = await m.NewUser();
            // metaData is a nested object, and its team field comes back as sent.
            var id = (string)(await m.Call("POST", "CreateAddress?userId=" + u.Id, u, new { address = $"meta-{u.Name}@example.test", metaData = new { team = "blue" } }))["id"];
            Assert.Equal("blue", (string)(await m.Call("GET", $"GetAddress?userId={u.Id}&addressId={id}", u))["metaData"]["team"]);
        }

        [Fact]
        public void Later_pages_and_large_or_partial_records_are_read()
        {
            // This is a second page of a reply: the total and cursor fields come from it, and a
            // results array is appended to it below.
            var page = "{\"success\":true,\"total\":45,\"page\":2,\"previousCursor\":\"Mg\",\"nextCursor\":false,\"results\":";
            var addresses = Converted<UniMailProvider.Responces.Address.AddressesList>(page + "[{\"id\":\"a\"}]}", r => r.Convert(r));
            // previousCursor stays a string, and nextCursor stays the boolean false rather than
            // becoming text or null.
            Assert.Equal((45, "Mg", JTokenType.Boolean), ((int)addresses["total"], (string)addresses["previousCursor"], addresses["nextCursor"].Type));
            // A message list entry keeps its draft flag through the conversion.
            var messages = Converted<UniMailProvider.Responces.Message.ListMesagesInMailBox>(page + "[{\"id\":3,\"draft\":true,\"contentType\":{\"value\":\"text/plain\"}}]}", r => r.Convert(r));
            Assert.Equal(("Mg", true), ((string)messages["previousCursor"], (bool)messages["results"][0]["draft"]));
            // Both 5368709120 and 3221225472 exceed Int32.MaxValue, 2147483647, so the quota
            // values must survive the conversion as long values.
            var user = Converted<UniMailProvider.Responces.User.UserInformation>("{\"success\":true,\"limits\":{\"quota\":{\"allowed\":5368709120,\"used\":3221225472}}}", r => r.Convert(r));
            Assert.Equal(3221225472, (long)user["limits"]["quota"]["used"]);
        }
    }
}
