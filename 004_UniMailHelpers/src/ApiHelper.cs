using RestSharp;
using RestSharp.Serialization.Json;
using System;
using UniMail.Helpers.Api.Requests;
using Newtonsoft.Json;
using Call = RestSharp.Method;

namespace UniMail.Helpers
{
    public static class ApiHelper
    {
        private static readonly RestSharp.Serialization.Json.JsonSerializer jsonSerializer = new RestSharp.Serialization.Json.JsonSerializer();

        public static IRestResponse Execute(WebRequest requestSample)
        {
            var response = _Execute(requestSample);
            return response;
        }

        public static T Execute<T>(WebRequest requestSample)
        {
            var response = _Execute(requestSample);
            // The reply's body is read as JSON into T, whatever the status code.
            return jsonSerializer.Deserialize<T>(response);
        }

        static IRestResponse _Execute(WebRequest requestSample)
        {
            var client = new RestClient(requestSample.ClientUrl);

            // The enum member name is upper-cased to match the RestSharp method names, so each
            // MethodType value must have a same-named member there; otherwise Enum.Parse throws.
            var method = (Call)Enum.Parse(typeof(Call), requestSample.MethodType.ToString().ToUpper());
            var request = new RestRequest(requestSample.RequestUrl, method);
            request.AddHeaders(requestSample.Headers);
            // A null PostData sends the request with no body, as a GET would.
            if (requestSample.PostData != null)
            {
                request.AddJsonBody(JsonConvert.SerializeObject(requestSample.PostData), "application/json");
            }

            IRestResponse response = client.Execute(request);
            return response;
        }
    }
}
