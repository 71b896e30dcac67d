/*
 * Exposes the stored application settings through ISettingsService, reading
 * Properties.Settings.Default on each property access rather than caching values.
 */
using System;
using System.Linq;
using Resto.Front.Api.PrivatBankPlugin.Interfaces;

namespace Resto.Front.Api.PrivatBankPlugin.Service.Project
{
    internal class SettingsService : ISettingsService
    {
        public bool UseIpConnection => Properties.Settings.Default.UseIpConnection;
        public string Ip => Properties.Settings.Default.Ip;
        public int Port => Properties.Settings.Default.Port;
        public string COM => Properties.Settings.Default.COM;
        public bool UseMerchants => Properties.Settings.Default.UseMerchants;
        public string DefaultMerchant => Properties.Settings.Default.DefaultMerchant;
        /// <summary>
        /// A null Merchants collection yields an empty sequence rather than null; otherwise each
        /// entry is cast to string lazily, so a non-string entry throws only during enumeration.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> Merchants => Properties.Settings.Default.Merchants?.Cast<string>() ?? Array.Empty<string>();
        public bool PrintCheck => Properties.Settings.Default.PrintCheck;
        public bool PrintXReportOnShiftOpen => Properties.Settings.Default.PrintXReportOnShiftOpen;
    }
}
