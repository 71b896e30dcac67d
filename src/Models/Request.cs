/*
 * Builds an outgoing message: method and step from the base plus an optional "params" object, left
 * out of the JSON when null.
 */
using Newtonsoft.Json;
using Resto.Front.Api.PrivatBankPlugin.Enums;

namespace Resto.Front.Api.PrivatBankPlugin.Models
{
    internal class Request : BaseParams
    {
        [JsonProperty(PropertyName = "params", NullValueHandling = NullValueHandling.Ignore)]
        public RequestParams RequestParams { get; private set; }

        [JsonConstructor]
        private Request(MethodType method, int step, RequestParams requestParams)
            : base(method, step)
        {
            RequestParams = requestParams;
        }

        /// <summary>
        /// The constructor is private, so this factory is the only way other code gets a Request.
        /// </summary>
        internal static Request Create(MethodType method, int step, RequestParams requestParams)
        {
            return new Request(method, step, requestParams);
        }
    }
}
