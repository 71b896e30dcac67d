/*
 * Turns receipt markup from the payment terminal into a "doc" XElement of "left" lines, and maps
 * points of sale to integer merchant numbers. GetDoc edits one fragment of the markup, logs it,
 * deserializes it into a nested Div tree and adds lines chosen by each child's id. FillMerchants
 * rebuilds the shared static Merchants map from settings entries, and GetMerchant reads from that
 * map. When UseMerchants is on, FillMerchants has to run before GetMerchant; until then
 * GetMerchant returns 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.PrivatBankPlugin.Properties;

namespace Resto.Front.Api.PrivatBankPlugin
{
    public static class Extensions
    {
        /// <summary>
        /// Keyed by point-of-sale Id. FillMerchants writes it and GetMerchant reads it; it stays
        /// null until FillMerchants first runs.
        /// </summary>
        public static Dictionary<Guid, int> Merchants;

        public static XElement GetDoc(this string data)
        {
            // Removes the "</p>" that comes just before the block5 div. Deserialize below throws
            // InvalidOperationException on text that isn't well-formed XML.
            data = data?.Replace("</p><div class=\"block5\">", "<div class=\"block5\">");

            PluginContext.Log.Info($"Cheque: {data}");

            // Null input is still logged above, and the result is an empty doc element.
            if (data is null)
            {
                return new XElement("doc");
            }

            var doc = new XElement("doc");

            // The root element must be a "div". Nested div elements fill Divs, and each element's
            // own text fills Text.
            if (new XmlSerializer(typeof(Div)).Deserialize(new StringReader(data)) is Div root)
            {
                // The first child div holds the acquirer identifier, so the loop below starts
                // after it.
                doc.Add(new XElement("left", $"Ідентифікатор Еквайра: {root.Divs?.FirstOrDefault()?.Text}"));
                foreach (var div in root.Divs.Skip(1))
                {
                    // Each case is chosen by the child's id attribute and adds one or more "left"
                    // lines, in document order.
                    switch (div.Id)
                    {
                        case "receipt_header":
                            doc.Add(new XElement("left", div?.Text?.Trim()));
                            break;
                        case "oper":
                            doc.Add(new XElement("left", "Вид операції: ", div?.Text));
                            break;
                        case "report_info":
                            // Only the text of the first nested div of report_info is printed.
                            doc.Add(new XElement("left", div.Divs?.FirstOrDefault()?.Text));
                            break;
                        case "masked_pan":
                            // Splits text such as "VISA4111****1111" at its first digit into the
                            // card scheme "VISA" and the masked number. With no digit, the whole
                            // text is the card scheme.
                            var text = div.Text ?? string.Empty;
                            var firstDigit = text.FirstOrDefault(char.IsDigit);
                            // With no digit, FirstOrDefault yields '\0'. IsDigit rejects it, so n
                            // is text.Length, giving an empty masked number. For
                            // "VISA4111****1111", '4' is at index 4, which gives "VISA" and
                            // "4111****1111".
                            var n = char.IsDigit(firstDigit) ? text.IndexOf(firstDigit) : text.Length;
                            var paymentSystem = text.Substring(0, n);
                            var epz = text.Substring(n);

                            doc.Add(new XElement("left", "ПЛАТІЖНА СИСТЕМА: ", paymentSystem));
                            doc.Add(new XElement("left", "ЕПЗ: ", epz));
                            break;
                        case "aid":
                            doc.Add(new XElement("left", div?.Text?.Trim()));
                            break;
                        default:
                            // Any other id: when the div has children, only grandchildren with id
                            // terminal_name, approval_code or rrn are printed; otherwise its own
                            // text is printed if present.
                            if (div.Divs?.Count > 0)
                            {
                                // SelectMany flattens each child's div list, so this reaches
                                // exactly two levels below div.
                                foreach (var subDiv in div.Divs.SelectMany(x => x.Divs))
                                {
                                    if (subDiv.Id == "terminal_name" || subDiv.Id == "approval_code" || subDiv.Id == "rrn")
                                    {
                                        doc.Add(new XElement("left", subDiv?.Text?.Trim()));
                                    }
                                }
                            }
                            else if (div?.Text != null)
                            {
                                doc.Add(new XElement("left", div?.Text));
                            }

                            break;
                    }
                }
            }

            return doc;
        }

        /// <summary>
        /// Matches each host terminal point of sale to settings entries of the form "name|merchant"
        /// by trimmed name. Any exception is logged and swallowed.
        /// </summary>
        public static void FillMerchants()
        {
            try
            {
                // The old map is replaced before the loop, so a failure partway through leaves a
                // partly filled map, not the previous one.
                Merchants = new Dictionary<Guid, int>();
                var hostTerminalPoints = PluginContext.Operations.GetHostTerminalPointsOfSale();
                foreach (var pos in hostTerminalPoints)
                {
                    var merchants = Settings.Default.Merchants;
                    foreach (var item in merchants)
                    {
                        // The name is the text before the first '|'.
                        var name = item.Split('|')[0];
                        // An entry without '|' or with a non-numeric merchant is skipped.
                        if (!int.TryParse(item.Split('|').ElementAtOrDefault(1), out var merchant))
                        {
                            continue;
                        }

                        // Of two entries with the same name, the first one counts.
                        if (pos.Name.Trim() == name.Trim() && !Merchants.ContainsKey(pos.Id))
                        {
                            PluginContext.Log.InfoFormat("pos {0} merchant {1}", name, merchant);
                            Merchants.Add(pos.Id, merchant);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// When UseMerchants is off, every point gets DefaultMerchant. Otherwise a point missing
        /// from the map, or a map not yet filled, gives 0.
        /// </summary>
        public static int GetMerchant(this IPointOfSale pos)
        {
            if (!Settings.Default.UseMerchants)
            {
                // int.Parse throws FormatException when DefaultMerchant isn't an integer, and
                // nothing here catches it.
                return int.Parse(Settings.Default.DefaultMerchant);
            }
            PluginContext.Log.InfoFormat("Conception {0} code {1} pos {2}", pos.Conception?.Name, pos.Conception?.Code, pos.Id);
            var merchant = 0;
            if (Merchants != null && Merchants.ContainsKey(pos.Id))
            {
                merchant = Merchants[pos.Id];
            }
            PluginContext.Log.Info("Selected merchant is " + merchant.ToString());
            return merchant;
        }
    }
}
