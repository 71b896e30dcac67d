/*
 * Reports license validity; the check returns true on every call.
 */
namespace Resto.Front.Api.PrivatBankPlugin.Service.Project.Validators
{
    internal static class LicenseValidator
    {
        public static bool IsLicenseValid()
        {
            return true;
        }
    }
}
