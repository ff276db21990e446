/*
 * Describes one HTTP call for ApiHelper: base client URL, relative request URL, method, optional
 * headers and optional body object.
 */
using System.Collections.Generic;
using UniMail.Core.Enums;

namespace UniMail.Helpers.Api.Requests
{
    public class WebRequest
    {
        public WebRequest(string clientUrl, string requestUrl, MethodType methodType, object postData)
        {
            RequestUrl = requestUrl;
            ClientUrl = clientUrl;
            MethodType = methodType;
            PostData = postData;
        }
        /// <summary>
        /// Leaves ClientUrl, PostData and Headers unset; neither constructor assigns Headers, so
        /// callers set it afterward.
        /// </summary>
        public WebRequest(string requestUrl, MethodType methodType)
        {
            RequestUrl = requestUrl;
            MethodType = methodType;
        }
        public string ClientUrl { get; set; }
        public string RequestUrl { get; set; }
        public MethodType MethodType { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public object PostData { get; set; }
    }
}
