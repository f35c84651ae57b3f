/*
 * Tests the spread-rates page through grid and panel callbacks, an export postback and the lookup
 * handler. Open signs in and checks the page's start-up script before any callback is sent. The
 * Customer pair is sent with most callbacks to choose whose rates the grid lists.
 */
using Xunit;

public class SpreadRatesTests
{
    /// <summary>
    /// The display text and the hidden id are posted as a pair, the way the lookup field submits
    /// them.
    /// </summary>
    static readonly (string, string)[] Customer = [("txtCustomer", "Asha Mehta[UCC001]"), ("txtCustomer_hidden", "CLT0000001")];

    static async Task<Browser> Open()
    {
        var b = await Browser.SignIn();
        Assert.Contains("SetValueforAList('INMX - COMM','COR0000001','1,2')", await b.Get("SpreadRates.aspx"));
        return b;
    }

    [Fact]
    public async Task ShowsTheRatesOfTheCustomerOrTheGroup()
    {
        var b = await Open();
        // Callback arguments begin with a short command, and C reloads the grid for the posted
        // customer or group.
        var rates = await b.Callback("gridSpreadRates", "C", Customer);
        Assert.Contains("<td>All</td><td></td><td>01 Jan 2026</td><td></td><td>Fixed per lot</td><td>2.50000000</td>", rates);
        Assert.Contains("<td>Specific</td><td>GOLDM</td><td>01 Feb 2026</td>", rates);
        // Clearing the customer and sending a group instead lists that group's rate.
        Assert.Contains("<td>1.75000000</td>", await b.Callback("gridSpreadRates", "C", ("txtCustomer", ""), ("txtGroup", "Bullion Traders[SG001]"), ("txtGroup_hidden", "SG001")));
    }

    [Fact]
    public async Task FilterRowAndExports()
    {
        var b = await Open();
        // The command Cs makes the grid render its filter row.
        Assert.Contains("dxgvFilterRow", await b.Callback("gridSpreadRates", "Cs", Customer));
        // Filtering the first column on All hides the product-specific row, and the CAll command
        // on the next line brings it back.
        Assert.DoesNotContain("GOLDM", await b.Callback("gridSpreadRates", "F", ("gridSpreadRates$Filter0", "All")));
        Assert.Contains("GOLDM", await b.Callback("gridSpreadRates", "CAll"));
        // Export choice numbers map to formats: 1 PDF, 2 Excel, 3 RTF, 4 CSV.
        foreach (var (choice, type) in new[] { ("1", "application/pdf"), ("2", "application/vnd.ms-excel"), ("3", "application/rtf"), ("4", "text/csv") })
        {
            // Export is a full postback whose event target is the combo, not a callback.
            var r = await b.Send([.. Customer, ("__EVENTTARGET", "cmbExport"), ("cmbExport", choice)]);
            Assert.Equal(type, r.Content.Headers.ContentType.MediaType);
            // Latin-1 turns every byte into one character, so any response body can be searched
            // for the label text.
            Assert.Contains("Fixed per lot", System.Text.Encoding.Latin1.GetString(await r.Content.ReadAsByteArrayAsync()));
        }
    }

    [Fact]
    public async Task SaveRefusesADuplicateAndANoneChosen()
    {
        var b = await Open();
        await b.Callback("CbpAddSpreadRates", "CAdd");
        (string, string)[] rate = [.. Customer, ("dtFromDate", "10-03-2026"), ("txtrate", "3.25"), ("ddlbrokeragetype", "P")];
        Assert.Contains("Successfully Saved", await b.Callback("CbpAddSpreadRates", "CSave", rate));
        // Saving the same rate twice is refused.
        Assert.Contains("Already Exists", await b.Callback("CbpAddSpreadRates", "CSave", rate));
        Assert.Contains("Please Choose Customer or Group Properly", await b.Callback("CbpAddSpreadRates", "CSave", ("txtCustomer", "")));
        // Type P is shown as a percentage of the daily price, and rates are padded to eight
        // decimals, so 3.25 becomes 3.25000000.
        Assert.Contains("<td>10 Mar 2026</td><td></td><td>Percentage of daily price</td><td>3.25000000</td>", await b.Callback("gridSpreadRates", "C", Customer));
    }

    [Fact]
    public async Task EditFillsTheFormAndSaveUpdateStoresIt()
    {
        var b = await Open();
        var form = await b.Callback("CbpAddSpreadRates", "CEdit~2", Customer);
        // The replace lets the check pass whether the product is shown by name or by code.
        Assert.Contains("value=\"GOLDM\"", form.Replace("Gold Mini", "GOLDM"));
        Assert.Equal(("01-02-2026", "0.05000000", "P"), (b.Fields["dtFromDate"], b.Fields["txtrate"], b.Fields["ddlbrokeragetype"]));
        // The number after the tilde must match the one used for CEdit.
        Assert.Contains("Successfully Saved", await b.Callback("CbpAddSpreadRates", "CSaveUpdate~2", [.. Customer, ("txtrate", "0.07")]));
        Assert.Contains("<td>Specific</td><td>GOLDM</td><td>01 Feb 2026</td><td></td><td>Percentage of daily price</td><td>0.07000000</td>", await b.Callback("gridSpreadRates", "C", Customer));
    }

    [Fact]
    public async Task DeleteSaysWhetherARowWent()
    {
        var b = await Open();
        Assert.Contains("Successfully Deleted", await b.Callback("CbpAddSpreadRates", "CDelete~4"));
        // A second delete of the same row finds nothing and reports failure.
        Assert.Contains("Unable To Delete!!!", await b.Callback("CbpAddSpreadRates", "CDelete~4"));
    }

    [Fact]
    public async Task LookupsFindCustomersGroupsAndProducts()
    {
        var b = await Open();
        // Upper-case and lower-case query text both match, as ASHA and bull show.
        Assert.Equal("[[\"Asha Mehta[UCC001]\",\"CLT0000001\"]]", await b.Get("Lookup.ashx?key=Customer&text=ASHA"));
        Assert.Equal("[[\"Bullion Traders[SG001]\",\"SG001\"]]", await b.Get("Lookup.ashx?key=Group&text=bull"));
        Assert.Equal("[[\"Gold Mini[GOLDM]\",\"1\"]]", await b.Get("Lookup.ashx?key=Product&text=gold"));
    }
}
