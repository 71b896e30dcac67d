/*
 * Read-only settings: whether to connect by IP address and port or by COM port, merchant selection
 * with a default and a list, and two printing switches.
 */
using System.Collections.Generic;

namespace Resto.Front.Api.PrivatBankPlugin.Interfaces
{
    internal interface ISettingsService
    {
        bool UseIpConnection { get; }
        string Ip { get; }
        int Port { get; }
        string COM { get; }
        bool UseMerchants { get; }
        string DefaultMerchant { get; }
        IEnumerable<string> Merchants { get; }
        bool PrintCheck { get; }
        bool PrintXReportOnShiftOpen { get; }
    }
}
