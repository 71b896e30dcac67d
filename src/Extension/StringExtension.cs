/*
 * Parses number strings that may use a comma or a dot as the decimal mark, independent of the
 * machine's culture, falling back to zero.
 */
using System.Globalization;

namespace Resto.Front.Api.PrivatBankPlugin.Extension
{
    internal static class StringExtension
    {
        internal static string NormalizeDecimalSeparator(this string input)
        {
            // Trims and swaps commas for dots, so " 12,50 " becomes "12.50"; null yields an empty
            // string.
            return input?.Trim()?.Replace(',', '.') ?? string.Empty;
        }

        internal static decimal ToDecimalInvariant(this string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return 0m;
            }

            // Unparsable text also yields 0, so callers can't tell it apart from a real zero.
            if (!decimal.TryParse(input.NormalizeDecimalSeparator(), NumberStyles.Number, CultureInfo.InvariantCulture, out var sum))
            {
                return 0m;
            }

            return sum;
        }

        internal static double ToDoubleInvariant(this string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return 0;
            }

            if (!double.TryParse(input.NormalizeDecimalSeparator(), NumberStyles.Number, CultureInfo.InvariantCulture, out var sum))
            {
                return 0;
            }

            return sum;
        }
    }
}
