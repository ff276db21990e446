/*
 * Holds the authentication result shape and the paged authentication event log. Authentication
 * matches AuthenticateUserResponce field for field. AuthenticationEvents wraps a page of Event
 * entries with total, page and cursor values, as the other list responses do.
 */
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.Authentication
{
    public class Authentication
    {
        public bool success { get; set; }
        public string id { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string scope { get; set; }
        public List<string> require2fa { get; set; }
        public bool requirePasswordChange { get; set; }
        public string token { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }

    /// <summary>
    /// Paged auth events; each cursor is false or the server's cursor string, as in the other lists.
    /// </summary>
    public class AuthenticationEvents
    {
        public bool success { get; set; }
        public int total { get; set; }
        public int page { get; set; }
        /// <summary>
        /// Object-typed like the other cursors, so test its runtime type before using it as a
        /// string.
        /// </summary>
        public object previousCursor { get; set; }
        public object nextCursor { get; set; }
        public List<Event> results { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }

    /// <summary>
    /// Every field is a string, including created, expires and last. No date parsing happens during
    /// deserialization, so callers comparing times must parse them first.
    /// </summary>
    public class Event
    {
        public string id { get; set; }
        public string key { get; set; }
        public string action { get; set; }
        public string created { get; set; }
        public string events { get; set; }
        public string expires { get; set; }
        public string ip { get; set; }
        public string last { get; set; }
        public string protocol { get; set; }
        public string requiredScope { get; set; }
        public string result { get; set; }
        public string sess { get; set; }
        public string source { get; set; }
    }

}
