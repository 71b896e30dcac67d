/*
 * Checks two helpers from the plug-in's Extensions class. GetDoc turns the terminal's receipt
 * markup into a document with one left element per slip line. GetMerchant picks the merchant
 * number for a point of sale from the settings.
 */
using System.Collections.Specialized;
using Resto.Front.Api.PrivatBankPlugin;

namespace Tests;

public class ExtensionsTests
{
    [Fact]
    public void GetDocReadsTheTerminalMarkup()
    {
        Front.SetContext();
        // GetDoc must accept the unmatched </p>. The first div gets the acquirer prefix, and the
        // header and aid are trimmed. The oper div gets the operation prefix, and masked_pan
        // splits at its first digit into scheme and number. The block5 div with id other is
        // dropped, and the empty last div gives no line.
        var markup = "<div><div>AQ01</div><div id=\"receipt_header\">  Shop  </div><div id=\"oper\">Оплата</div>"
            + "<div id=\"masked_pan\">MASTERCARD5168****1234</div><div id=\"aid\"> A0000000041010 </div></p>"
            + "<div class=\"block5\"><div><div id=\"terminal_name\">T1</div><div id=\"other\">skip</div>"
            + "<div id=\"approval_code\">AC 123</div><div id=\"rrn\">RRN 1</div></div></div><div>Сума: 1.00</div><div></div></div>";

        var lines = markup.GetDoc().Elements("left").Select(e => e.Value);

        Assert.Equal(new[]
        {
            "Ідентифікатор Еквайра: AQ01", "Shop", "Вид операції: Оплата", "ПЛАТІЖНА СИСТЕМА: MASTERCARD", "ЕПЗ: 5168****1234",
            "A0000000041010", "T1", "AC 123", "RRN 1", "Сума: 1.00"
        }, lines);
    }

    [Theory]
    [InlineData("<div><div>AQ01</div><div id=\"masked_pan\">VISA</div></div>", "VISA")]
    [InlineData("<div><div>AQ01</div><div id=\"masked_pan\"></div></div>", "")]
    public void GetDocTakesAMaskedPanWithNoDigitAsTheCardScheme(string markup, string scheme)
    {
        Front.SetContext();
        // With no digit, the whole masked_pan text is the scheme and the number line is empty.
        // Divs that are absent add no lines.
        var lines = markup.GetDoc().Elements("left").Select(e => e.Value);
        Assert.Equal(new[] { "Ідентифікатор Еквайра: AQ01", "ПЛАТІЖНА СИСТЕМА: " + scheme, "ЕПЗ: " }, lines);
    }

    [Fact]
    public void GetMerchantIsTheDefaultOrThePointsOwn()
    {
        var operations = Front.SetContext("Bar", "Hall", "Terrace");
        var points = operations.GetHostTerminalPointsOfSale().ToList();
        using (Front.Setting("DefaultMerchant", "7"))
        using (Front.Setting("Merchants", new StringCollection { "Bar|2", " Hall |3" }))
        {
            // FillMerchants runs before UseMerchants is turned on, and the later calls still see
            // the list. So the list is filled whatever that switch says, and UseMerchants is
            // checked at each GetMerchant call.
            Extensions.FillMerchants();
            Assert.Equal(7, points[0].GetMerchant());

            using (Front.Setting("UseMerchants", true))
            {
                Assert.Equal(2, points[0].GetMerchant());
                // Names match after trimming, as the entry " Hall |3" shows. Terrace has no entry
                // and gets 0.
                Assert.Equal(3, points[1].GetMerchant());
                Assert.Equal(0, points[2].GetMerchant());
            }
        }
    }
}
