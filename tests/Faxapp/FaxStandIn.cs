/*
 * Hosts the fax server inside the test process and runs the fax client against it as a separate
 * dotnet process. The constructor writes the server's data file and starts the server. It then
 * writes global.json with the address the server actually bound, so the client reaches the right
 * port. Store is the server's own service instance, which lets tests see the tokens, uploads and
 * messages the client caused.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace Tests.Faxapp
{
    // Starts the fax-server stand-in in this process on a free 127.0.0.1 port, with 205 users and a "Domain" address
    // book of 205 contacts for the last one (so both lists take two pages), and runs Faxapp.dll as a process.
    public class FaxStandIn : IDisposable
    {
        public const string Owner = "user204@example.com";
        /// <summary>
        /// The folder is created at field initialisation, before the constructor body runs, so
        /// Write can already use it there.
        /// </summary>
        public readonly string Folder = Directory.CreateTempSubdirectory("faxapp").FullName;
        public readonly WebApplication Server;
        public readonly FaxServer.Store Store;

        public FaxStandIn()
        {
            var users = Enumerable.Range(0, 205).Select(i => new
            {
                userName = "user" + i,
                preferredAddress = "user" + i + "@example.com",
                addressBooks = i < 204 ? new object[0] : new object[] { new
                {
                    addrBookName = "Domain",
                    contacts = Enumerable.Range(0, 205).Select(c => new { displayName = "Contact " + c, companyName = "Co", address = "+1555" + c })
                } }
            });
            Write("data.json", new { users });
            // Port 0 lets the system choose a free port, and Server.Urls reports the bound address
            // only after StartAsync.
            Server = FaxServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--data", Path.Combine(Folder, "data.json"), "--ClientId", "test", "--ClientSecret", "secret" });
            Server.StartAsync().Wait();
            Store = Server.Services.GetRequiredService<FaxServer.Store>();
            Write("global.json", new { svcAddr = Server.Urls.First() + "/", clientID = "test", clientSecret = "secret" });
        }

        public string Write(string name, object settings)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllText(path, JsonConvert.SerializeObject(settings));
            return path;
        }

        // runs the fax client's Main with these arguments after --global-settings global.json
        public (int Code, string Output) Run(params string[] args)
        {
            // The working folder is Folder, so relative file names given to the client resolve
            // next to global.json.
            ProcessStartInfo start = new("dotnet") { RedirectStandardOutput = true, WorkingDirectory = Folder };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Faxapp.dll"), "--global-settings", "global.json" }.Concat(args))
                start.ArgumentList.Add(arg);
            using Process process = Process.Start(start);
            // Output is read to the end before waiting, so a full output pipe cannot block the
            // child while the test waits for it.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output);
        }

        public void Dispose()
        {
            // The server is stopped before the folder holding its data file is removed.
            Server.StopAsync().Wait();
            Directory.Delete(Folder, true);
        }
    }
}
