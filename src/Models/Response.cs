/*
 * Represents a reply message: base method and step, an error flag with its description, and
 * optional details. Create(string) turns raw text into a Response and never returns null, mapping
 * any parse failure to an ERROR response.
 */
using Newtonsoft.Json;
using Resto.Front.Api.PrivatBankPlugin.Enums;
using Resto.Front.Api.PrivatBankPlugin.Extension;

namespace Resto.Front.Api.PrivatBankPlugin.Models
{
    public class Response : BaseParams
    {
        [JsonProperty(PropertyName = "params", Required = Required.Default)]
        public ResponseParams ResponseParams { get; set; }

        [JsonProperty(PropertyName = "error", Required = Required.Default)]
        public bool Error { get; set; }

        [JsonProperty(PropertyName = "errorDescription", Required = Required.Default)]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Marked so Newtonsoft uses this private constructor, not the public parameterless one,
        /// when reading JSON.
        /// </summary>
        [JsonConstructor]
        private Response(MethodType method, int step, bool error, string errorDescription, ResponseParams responseParams)
            : base(method, step)
        {
            Error = error;
            ErrorDescription = errorDescription;
            ResponseParams = responseParams;
        }

        public Response() { }

        internal static Response Create(MethodType method, int step, bool error, string errorDescription, ResponseParams responseParams)
        {
            return new Response(method, step, error, errorDescription, responseParams);
        }

        internal static Response Create(string responseString)
        {
            if (!responseString.TryParseJson<Response>(out var response, out var error))
            {
                // The raw text is kept in the description; a null input gives " Input string is
                // null or empty", since null concatenates as empty.
                return Create(MethodType.ERROR, 0, true, responseString + " " + error, null);
            }

            return response;
        }
    }
}
