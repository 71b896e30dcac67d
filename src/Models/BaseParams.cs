/*
 * Holds the "method" and "step" keys shared by requests and responses; the marked constructor is
 * the one Newtonsoft uses when reading JSON.
 */
using Newtonsoft.Json;
using Resto.Front.Api.PrivatBankPlugin.Enums;

namespace Resto.Front.Api.PrivatBankPlugin.Models
{
    public class BaseParams
    {
        [JsonProperty(PropertyName = "method")]
        public MethodType Method { get; set; }

        [JsonProperty(PropertyName = "step")]
        public int Step { get; set; }

        [JsonConstructor]
        public BaseParams(MethodType method, int step)
        {
            Method = method;
            Step = step;
        }

        public BaseParams() { }
    }
}
