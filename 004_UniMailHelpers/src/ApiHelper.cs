/*
 * Turns a WebRequest into a RestSharp request and runs it synchronously; both Execute overloads
 * use _Execute, and the generic one deserializes the JSON response into T.
 */
using RestSharp;
using RestSharp.Serialization.Json;
using System;
using UniMail.Helpers.Api.Requests;
using Newtonsoft.Json;

namespace UniMail.Helpers
{
    public static class ApiHelper
    {
        private static readonly RestSharp.Serialization.Json.JsonSerializer jsonSerializer = new RestSharp.Serialization.Json.JsonSerializer();

        public static IRestResponse Execute(WebRequest webRequest)
        {
            return _Execute(webRequest);
        }

        public static T Execute<T>(WebRequest webRequest)
        {
            var response = _Execute(webRequest);
            return jsonSerializer.Deserialize<T>(response);
        }

        static IRestResponse _Execute(WebRequest webRequest)
        {
            var client = new RestClient(webRequest.ClientUrl);

            // Upper-cases the enum name to find RestSharp's Method, so a member named Post maps to
            // POST; Enum.Parse throws if none matches.
            var method = (Method)Enum.Parse(typeof(Method), webRequest.MethodType.ToString().ToUpper());
            var request = new RestRequest(webRequest.RequestUrl, method);
            request.AddHeaders(webRequest.Headers);
            if (webRequest.PostData != null)
            {
                // Newtonsoft turns PostData into a JSON string, which RestSharp then sends as the
                // body.
                request.AddJsonBody(JsonConvert.SerializeObject(webRequest.PostData), "application/json");
            }

            return client.Execute(request);
        }
    }
}
