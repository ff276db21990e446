/*
 * Runs the fax client's send, contacts and configuration commands against one shared fax server.
 * Each test checks both the client's JSON output and what the server's Store recorded. The fixture
 * lives for the whole class, so the Store lists grow across tests. Each test therefore compares
 * against Last() or against a count taken beforehand.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Tests.Faxapp;
using Xunit;

namespace Tests
{
    public class FaxappTests : IClassFixture<FaxStandIn>
    {
        private readonly FaxStandIn fax;

        public FaxappTests(FaxStandIn fax) => this.fax = fax;

        [Fact]
        public void SendDelegatesBothDocumentsToBothRecipients()
        {
            // The files go in Folder, the client's working folder, so the relative paths in
            // job.json find them.
            System.IO.File.WriteAllText(fax.Folder + "/a.txt", "first");
            System.IO.File.WriteAllText(fax.Folder + "/b.txt", "second");
            fax.Write("job.json", new
            {
                Sender = FaxStandIn.Owner,
                Subject = "Order",
                Documents = new[] { new { Name = "a.txt", Path = "a.txt" }, new { Name = "b.txt", Path = "b.txt" } },
                Destinations = new[] { new { to = "+111", toName = "Ann", toCompanyName = "A" }, new { to = "+222", toName = "Bob", toCompanyName = "B" } }
            });

            var (code, output) = fax.Run("send", "--job-settings", "job.json");

            Assert.Equal(0, code);
            var message = fax.Store.Messages.Last();
            // The message number in the output equals the count of stored messages, because this
            // message is the last one added.
            Assert.Equal("Message " + fax.Store.Messages.Count + " queued for 2 recipient(s).", (string)JArray.Parse(output)[0]["message"]);
            Assert.Equal("user204", (string)message["from"]);
            // Each document id in the message leads to the bytes uploaded for it, which are read
            // here as UTF-8.
            Assert.Equal(new[] { "first", "second" }, message["docInfo"].AsArray().Select(d => System.Text.Encoding.UTF8.GetString(fax.Store.Uploads[(string)d["id"]].Bytes)));
            Assert.Equal(new[] { "a.txt", "b.txt" }, message["docInfo"].AsArray().Select(d => (string)d["name"]));
            Assert.Equal(new[] { "+111", "+222" }, message["recipientInfo"].AsArray().Select(r => (string)r["to"]));
        }

        [Fact]
        public void ContactsComeBackInOrderAcrossPages()
        {
            fax.Write("contacts.json", new { ownerEmailAddress = FaxStandIn.Owner });

            var (code, output) = fax.Run("contacts", "--contact-settings", "contacts.json");

            Assert.Equal(0, code);
            // The 205 contacts span two pages. Their aliases must come back in index order, with
            // none lost or repeated.
            Assert.Equal(Enumerable.Range(0, 205).Select(i => "Contact " + i), JArray.Parse(output).Select(c => (string)c["alias"]));
        }

        // --ping gets a token from the server first; --connector-only does not call it
        [Theory]
        [InlineData("--ping", 1)]
        [InlineData("--connector-only", 0)]
        public void PingAndConnectorOnlyShowTheConfiguration(string option, int tokens)
        {
            // Tokens are counted before the run, because other tests in the class also take
            // tokens.
            int before = fax.Store.Tokens.Count;

            var (code, output) = fax.Run(option);

            Assert.Equal(0, code);
            Assert.Equal("test", (string)JObject.Parse(output)["clientID"]);
            Assert.Equal(before + tokens, fax.Store.Tokens.Count);
        }

        // an unknown user or a missing settings file ends the job with code 1, and nothing is sent
        [Theory]
        [InlineData("contacts", "--contact-settings", "{\"ownerEmailAddress\":\"nobody@example.com\"}", "Unable to locate the user.")]
        [InlineData("contacts", "--contact-settings", null, "Settings file not found")]
        [InlineData("send", "--job-settings", "{\"Sender\":\"nobody@example.com\",\"Documents\":[],\"Destinations\":[]}", "Unable to locate the user.")]
        public void ContactsAndSendFailWithCode1(string command, string option, string settings, string expected)
        {
            // A null settings value deletes the file, so the client finds no settings file.
            // File.Delete does not throw when the file is already gone.
            if (settings != null) System.IO.File.WriteAllText(fax.Folder + "/nobody.json", settings);
            else System.IO.File.Delete(fax.Folder + "/nobody.json");
            int messages = fax.Store.Messages.Count;

            var (code, output) = fax.Run(command, option, "nobody.json");

            Assert.Equal(1, code);
            Assert.Contains(expected, output);
            // The message count is unchanged, so the failure stopped the job before anything was
            // sent.
            Assert.Equal(messages, fax.Store.Messages.Count);
        }
    }
}
