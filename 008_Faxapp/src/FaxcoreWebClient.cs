/*
 * Talks to a fax service's REST API over one shared HttpClient. init sets the client's base
 * address and a bearer token from a client-credentials grant, and every later call sends relative
 * paths through it, so init must run first. SendFax uploads each job document, resolves the
 * sender's e-mail to a user name and posts one message listing the uploaded files and all
 * destinations. GetAddressBook resolves the owner the same way, finds that user's address book,
 * pages through its fax contacts and prints them. Results and user-lookup failures go to standard
 * output as JSON text.
 */
#pragma warning disable CS8618, CS8602, CS8601, CS8603, CS8605, CS8600
using Faxcore;
using Newtonsoft.Json;
using System.Text;


namespace Faxapp
{
    public class FaxcoreWebClient
    {
        // class object global variables
        readonly static System.Net.Http.HttpClient client = new();
        public string authToken = string.Empty;

        //initialize http web client
        public void init(Faxapp.GlobalSettings globalSettings)
        {
            // Relative paths such as oauth/Token and api/upload resolve against this address, so
            // it is set before the token request.
            client.BaseAddress = new Uri(globalSettings.svcAddr);
            // Blocks until the token arrives, and the header below needs it. A non-2xx reply
            // throws out of init, wrapped in an AggregateException by .Result, before the header
            // is set.
            string accessToken = AuthenticateClient(globalSettings).Result;
            // Every later request through the shared client carries this token as a Bearer header.
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
        }

        //aa authentication call
        private static async Task<string> AuthenticateClient(Faxapp.GlobalSettings globalSettings)
        {
            string? clientID = globalSettings.clientID;
            string? clientSecret = globalSettings.clientSecret;
            // Standard OAuth client-credentials form, sent as an application/x-www-form-urlencoded
            // body.
            System.Net.Http.FormUrlEncodedContent formData = new(new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("grant_type", "client_credentials"),
                new KeyValuePair<string, string>("client_id", clientID),
                new KeyValuePair<string, string>("client_secret", clientSecret)
            });

            System.Net.Http.HttpResponseMessage response = await client.PostAsync("oauth/Token", formData);
            response.EnsureSuccessStatusCode();
            // Of the token reply, only access_token is read. EnsureSuccessStatusCode above throws
            // on a non-2xx status, so parsing never sees an error body.
            return JsonConvert.DeserializeObject<Faxapp.OauthToken>(await response.Content.ReadAsStringAsync()).access_token;
        }

        /// <summary>
        /// Uploads each document in its own multipart request. It returns one two-item list per
        /// file in the order [id, file name], which PrepareDocumentsCall reads by index 0 and 1.
        /// </summary>
        private static async Task<List<object>> UploadDocumentsCall(Faxapp.JobSettings jobSettings)
        {
            List<object> uploadedDocuments = new();
            // Documents must be set. With an empty array, no request is made and an empty list
            // comes back.
            for (int i = 0; i < jobSettings.Documents.Length; i++)
            {
                using System.Net.Http.MultipartFormDataContent multipartFormDataContent = new()
                {
                    {
                            new System.Net.Http.StreamContent(System.IO.File.OpenRead(jobSettings.Documents[i].Path)),
                            "file",
                            jobSettings.Documents[i].Name
                    }
                };

                System.Net.Http.HttpResponseMessage response = await client.PostAsync("api/upload", multipartFormDataContent);
                response.EnsureSuccessStatusCode();
                UploadResponse? uploadResponse = JsonConvert.DeserializeObject<UploadResponse>(await response.Content.ReadAsStringAsync());
                // Only the first entry of the reply's Data is kept, because each request carries
                // exactly one file.
                List<string> fileInfo = new(){uploadResponse.Data[0].Id,
                                                    uploadResponse.Data[0].FileName};
                uploadedDocuments.Add(fileInfo);
            }
            return uploadedDocuments;
        }
        //create json body for documents send
        private static string PrepareDocumentsCall(IEnumerable<object> documents, IEnumerable<object> recipients, string sender, string subject)
        {
            // The elements are read through dynamic indexing, so a wrong element shape fails only
            // at run time, at the cast.
            List<object> docInfo = new();
            foreach (dynamic document in documents)
            {
                docInfo.Add(new
                {
                    id = (string)document[0],
                    name = (string)document[1],
                    selected = false
                });
            }

            List<object> recipientInfo = new();
            foreach (dynamic recipient in recipients)
            {
                // Reads the arrays in SendFax's order [to, toName, toCompanyName]: index 0 is the
                // address, index 1 the display name and index 2 the company.
                recipientInfo.Add(new
                {
                    toName = (string)recipient[1],
                    to = (string)recipient[0],
                    selected = true,
                    mediaType = "",
                    toCompanyName = (string)recipient[2]
                });
            }

            // The sender display name and company are fixed literals. Only from, subject and the
            // two lists change from job to job.
            return JsonConvert.SerializeObject(new
            {
                data = new
                {
                    from = sender,
                    fromName = "PaperCut Fax Connector",
                    fromCompany = "TORVILIO",
                    subject,
                    docTitle = "",
                    notes = "",
                    mediaType = "",
                    resolution = 70,
                    backgroundSend = false,
                    isBroadcast = true,
                    isCoverPageExisted = true,
                    coverPage = "",
                    recipientInfo,
                    docInfo,
                    message = "",
                    saveContact = false
                }
            });
        }

        //call to send message with documents
        public static void SendFax(Faxapp.JobSettings jobSettings, Faxapp.GlobalSettings globalSettings)
        {
            // The uploads run before the sender is checked, so they have already happened when an
            // unknown sender ends the process.
            List<object> documentsInfo = UploadDocumentsCall(jobSettings).Result;

            // If no account has the sender's e-mail, UserSearch gives "Error" and nothing is sent.
            string senderFormattedName = UserSearch(jobSettings.Sender).Result;
            if (senderFormattedName == "Error")
            {
                // Prints a JSON error object and exits with code 1, so nothing after this runs.
                Console.WriteLine("{\n\"code\": 1,\n\"message\": \"Unable to locate the user.\"\n}");
                System.Environment.Exit(1);
            }
            IList<object> recipientList = new List<object>();
            // Each destination becomes a string array [to, toName, toCompanyName]. This order must
            // match the indexes PrepareDocumentsCall uses.
            for (int i = 0; i < jobSettings.Destinations.Length; i++)
            {
                string[] destinationgroup = { jobSettings.Destinations[i].to, jobSettings.Destinations[i].toName, jobSettings.Destinations[i].toCompanyName };
                recipientList.Add(destinationgroup);
            }
            // The sender passed on is the resolved user name, not the e-mail from the job.
            StringContent messageBody = new(PrepareDocumentsCall(documentsInfo, recipientList, senderFormattedName, jobSettings.Subject), Encoding.UTF8, "application/json");
            System.Net.Http.HttpRequestMessage request = new(System.Net.Http.HttpMethod.Post, "api/message/delegate")
            {
                // What to send
                Content = messageBody
            };
            // A synchronous Send, unlike the awaited calls. A non-2xx status throws on the next
            // line.
            System.Net.Http.HttpResponseMessage response = client.Send(request);
            ////Make sure it return 200 code
            response.EnsureSuccessStatusCode();

            // The reply message is printed as a quoted JSON string.
            string message = JsonConvert.DeserializeObject<MessageResponse>(new StreamReader(response.Content.ReadAsStream()).ReadToEnd()).message;

            // JsonConvert.ToString adds the surrounding quotes and escapes the text. For example,
            // He said "ok" is printed as "He said \"ok\"".
            Console.WriteLine("[\n{\n\"success\": true,\n\"result\": \"\",\n\"message\": " + JsonConvert.ToString(message) + " \n}\n]");

        }
        //Call to search user
        public static async Task<string> UserSearch(string userEmail)
        {
            //requirement: get user full name, but takes userEmail as argument from control center, hence search for username
            int pageno = 1;
            // Requests pages of 200 users with every filter empty, so accounts are scanned page by
            // page until one matches. A match on page 3 costs three requests.
            bool hasMorePage = true;
            while (hasMorePage)
            {
                StringContent queryString = new(JsonConvert.SerializeObject(new { username = "", firstname = "", lastname = "", login = "", email = "", domain = "", zone = "", pagination = new { requestToken = "", nItems = 200, pageNo = pageno } }), Encoding.UTF8, "application/json");
                System.Net.Http.HttpResponseMessage response = await client.PostAsync("api/user/search", queryString);

                ////Make sure it return 200 code
                response.EnsureSuccessStatusCode();

                Faxcore.UserSearch? userSearchResponse = JsonConvert.DeserializeObject<Faxcore.UserSearch>(await response.Content.ReadAsStringAsync());
                foreach (var user in userSearchResponse.Data.Records)
                {
                    // Exact, case-sensitive comparison with each account's preferred address. The
                    // first match wins.
                    if (userEmail == user.PreferredAddress)
                    {
                        return (user.UserName);
                    }

                }
                pageno += 1;
                // hasMorePage is read only after the page has been scanned, so the last page is
                // still checked before the loop ends.
                hasMorePage = userSearchResponse.Data.Pagination.hasMorePage;
            }

            // A sentinel string instead of an exception; GetAddressBook and SendFax test for it.
            return ("Error");
        }
        //call to update contacts 
        private static List<object> updateMFPContacts(int addrBookID, List<object> mfpContacts)
        {
            // Pages through the book's FAX contacts 200 at a time. It appends to the list passed
            // in and returns that same list.
            int pageNo = 1;
            bool hasMorePage = true;
            while (hasMorePage)
            {
                StringContent queryString = new(JsonConvert.SerializeObject(new { addrBookID, searchType = "FAX", searchQuery = "", pagination = new { requestToken = "", nItems = 200, pageNo = pageNo } }), Encoding.UTF8, "application/json");
                System.Net.Http.HttpRequestMessage request = new(System.Net.Http.HttpMethod.Post, "api/mfp/contact");
                // What to send
                request.Content = queryString;
                System.Net.Http.HttpResponseMessage response = client.Send(request);
                ////Make sure it return 200 code
                response.EnsureSuccessStatusCode();
                ContactResponse? contactResponse = JsonConvert.DeserializeObject<ContactResponse>(new StreamReader(response.Content.ReadAsStream()).ReadToEnd());
                foreach (ContactRecords contact in contactResponse.data.records)
                {
                    // Reshapes each contact into the printed form. offline and macFax are false
                    // for every entry.
                    mfpContacts.Add(new
                    {
                        alias = contact.displayName,
                        company = contact.companyName,
                        address = contact.address,
                        offline = false,
                        macFax = false
                    });
                }
                pageNo++;
                hasMorePage = contactResponse.data.pagination.hasMorePage;
            }
            return mfpContacts;
        }

        private static int GetAddressBookID(string userName, string addressBookName)
        {
            // Asks only for the first page, of up to 200 address books, with the given name and
            // login.
            string json = JsonConvert.SerializeObject(new { addrBookName = addressBookName, login = userName, pagination = new { requestToken = "", nItems = 200, pageNo = 1 } });

            System.Net.Http.HttpRequestMessage request = new(System.Net.Http.HttpMethod.Post, "api/mfp/addressbook");
            StringContent queryString = new(json, Encoding.UTF8, "application/json");
            // What to send
            request.Content = queryString;
            System.Net.Http.HttpResponseMessage response = client.Send(request);
            ////Make sure it return 200 code
            response.EnsureSuccessStatusCode();
            // Takes the first record's ID, so at least one matching book must come back.
            return JsonConvert.DeserializeObject<AddressBookResponse>(new StreamReader(response.Content.ReadAsStream()).ReadToEnd()).data.records[0].addrBookID;
        }

        //method to exectue to get address book
        public static void GetAddressBook(Faxapp.ContactSettings contactSettings)
        {
            string ownerEmailAddress = contactSettings.ownerEmailAddress;
            // The owner's e-mail is turned into a login name, because the address-book search
            // takes a login.
            string userName = UserSearch(ownerEmailAddress).Result;
            if (userName == "Error")
            {
                Console.WriteLine("{\n\"code\": 1,\n\"message\": \"Unable to locate the user.\"\n}");
                System.Environment.Exit(1);

            }
            List<object> mfpContacts = new();
            // The book name is fixed. The contact list starts empty and is filled in place.
            mfpContacts = updateMFPContacts(GetAddressBookID(userName, "Domain"), mfpContacts);

            // Prints indented JSON. A book with no contacts prints an empty array.
            Console.WriteLine(JsonConvert.SerializeObject(mfpContacts, Newtonsoft.Json.Formatting.Indented));
        }
    }
}
