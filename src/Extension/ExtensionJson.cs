/*
 * Turns a JSON string into a typed object without throwing: success returns true with the object,
 * and every failure returns false with a default result and a message, after logging it.
 */
using Newtonsoft.Json;
using System;

namespace Resto.Front.Api.PrivatBankPlugin.Extension
{
    internal static class ExtensionJson
    {
        /// <summary>
        /// Error makes any JSON key with no matching member fail the whole parse instead of being
        /// dropped.
        /// </summary>
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Error
        };

        internal static bool TryParseJson<T>(this string obj, out T result, out string error)
        {
            error = string.Empty;

            if (string.IsNullOrWhiteSpace(obj))
            {
                error = "Input string is null or empty";
                // set default value for result out parameter and return false
                result = default;
                return false;
            }
            try
            {
                var deserializedResult = JsonConvert.DeserializeObject<T>(obj, _settings);

                // The JSON literal null deserializes to null; throwing here lands in the general
                // catch, giving the error "Error: Null DeserializeObject".
                if (deserializedResult == null)
                {
                    throw new Exception("Null DeserializeObject");
                }

                result = deserializedResult;
                return true;
            }
            catch (JsonException e)
            {
                PluginContext.Log.Error($"JSON parse error: {e.Message}, data: {obj}");
                error = "JSON Error: " + e.Message;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"General error in TryParseJson: {ex.Message}, data: {obj}, stack trace: {ex.StackTrace}");
                error = "Error: " + ex.Message;
            }

            // set default value for result out parameter and return false
            result = default;
            return false;
        }
    }
}
