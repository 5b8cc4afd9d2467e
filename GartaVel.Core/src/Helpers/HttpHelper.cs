/*
 * Sends GET and POST requests and turns the replies into typed objects. Each public method awaits
 * a private async twin, and every request goes through ExecuteGetAsync or ExecutePostAsync, which
 * build a fresh client, send, check the status and return the message. The typed variants then
 * pass the message content to DeserializeResponse. Only the two content-type constants are shared
 * between calls; no other state is kept.
 */
using GartaVel.Core.Enums;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Services.Exceptions.HttpExceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Plugin.SecureStorage;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace GartaVel.Core.Helpers
{
    public class HttpHelper : IHttpHelper
    {
        private const string _jsonContentType = "application/json";
        private const string _textContentType = "text/plain";

        /// <summary>
        /// Discards the body; awaiting it still runs the status check, so a 400 or 500 reply
        /// surfaces here as an exception.
        /// </summary>
        public async Task Get(string url)
        {
            await GetAsync(url);
        }

        /// <summary>
        /// The data becomes the request body through GenerateHttpContent, so a key/value list is
        /// sent as a form and anything else as JSON.
        /// </summary>
        public async Task Post(string url, object data)
        {
            await PostAsync(url, data);
        }

        public async Task<T> Get<T>(string url)
        {
            return await GetAsync<T>(url);
        }

        public async Task<T> Post<T>(string url, object data)
        {
            return await PostAsync<T>(url, data);
        }
        #region Private Methods

        private async Task GetAsync(string url)
        {
            await ExecuteGetAsync(url);
        }

        private async Task PostAsync(string url, object data)
        {
            await ExecutePostAsync(url, data);
        }

        private async Task<T> GetAsync<T>(string url)
        {
            HttpResponseMessage httpResponse = await ExecuteGetAsync(url);
            return await DeserializeResponse<T>(httpResponse.Content);
        }

        private async Task<T> PostAsync<T>(string url, object data)
        {
            HttpResponseMessage httpResponse = await ExecutePostAsync(url, data);
            return await DeserializeResponse<T>(httpResponse.Content);
        }

        /// <summary>
        /// A new client is created and disposed for every request, with a one-minute timeout and a
        /// JSON Accept header.
        /// </summary>
        private HttpClient CreateHttpClient()
        {
            // A request that runs past the one-minute timeout is cancelled and the awaiting caller
            // gets a cancellation exception instead of a response.
            var httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromMinutes(1),
                DefaultRequestHeaders =
                {
                    Accept =
                    {
                        new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(_jsonContentType)
                    }
                }
            };

            return httpClient;
        }

        private async Task<HttpResponseMessage> ExecuteGetAsync(string url)
        {
            using (HttpClient client = CreateHttpClient())
            {
                // GetAsync buffers the whole body before it completes by default, which is why
                // DeserializeResponse can still read the content after this client is disposed
                // when the using block ends.
                HttpResponseMessage message = await client.GetAsync(url);
                // Only 400 and 500 throw; every other status, including 404 and 401, goes on to
                // deserialization.
                HandleServerError(message);

                return message;
            }
        }

        private async Task<HttpResponseMessage> ExecutePostAsync(string url, object data)
        {
            using (HttpClient client = CreateHttpClient())
            {
                // The body is built before sending, so a serialization failure throws before any
                // request leaves the device.
                HttpContent httpContent = GenerateHttpContent(data);

                HttpResponseMessage message = await client.PostAsync(url, httpContent);
                HandleServerError(message);

                return message;
            }
        }

        /// <summary>
        /// A key/value pair list is sent as a form-encoded body; any other object is sent as
        /// camel-case JSON without nulls.
        /// </summary>
        private HttpContent GenerateHttpContent(object data)
        {
            // The as cast matches only a List of string pairs or a subclass of it; an array or
            // dictionary of pairs falls through and is serialized as JSON instead of a form.
            var keyValueData = data as List<KeyValuePair<string, string>>;

            if(keyValueData != null)
                return new FormUrlEncodedContent(keyValueData);

            var settings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
            };

            // Indenting only adds whitespace, so the server receives the same values as compact
            // JSON; a null data object serializes to the literal null.
            var json = JsonConvert.SerializeObject(data, Formatting.Indented, settings);

            return new ByteArrayContent(Encoding.UTF8.GetBytes(json))
            {
                Headers =
                {
                    ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(_jsonContentType)
                }
            };
        }

        /// <summary>
        /// The exceptions carry fixed messages only, so the response body of a failed call is not
        /// passed on to the caller.
        /// </summary>
        private void HandleServerError(HttpResponseMessage responseMessage)
        {
            if (responseMessage.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                throw new BadRequestException("Bad Request");
            }
            else if (responseMessage.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                throw new InternalServerErrorException("Internal server error");
            }
        }

        /// <summary>
        /// Null content throws. When T is string the body is not returned; the result stays null.
        /// </summary>
        private async Task<T> DeserializeResponse<T>(HttpContent content)
        {
            var result = default(T);

            if (content == null)
            {
                throw new Exception($"Could not deserialize object, response content is null.");
            }

            // The body is read as text before the string check, so it is read even when T is
            // string and the result is thrown away.
            var dataJson = await content.ReadAsStringAsync();

            if (typeof(T) != typeof(string))
            {
                // Every "N/A" in the body, wherever it occurs, becomes 0 so that numeric fields
                // can still be parsed.
                dataJson = dataJson.Replace("N/A", "0");
                result = JsonConvert.DeserializeObject<T>(dataJson);
            }

            return result;
        }
        #endregion
    }
}
