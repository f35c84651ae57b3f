/*
 * Exercises the IFS.aspx fund grid end to end through Browser against seeded data: listing,
 * filtering, export, adding, deleting and client info export. Each test signs in on its own. Grid
 * actions go as callbacks to IFSGrid, and the tests search the answers either as HTML or as
 * JSProperties text.
 */
using System.IO.Compression;
using Xunit;

public class IFSTests
{
    [Fact]
    public async Task ListsFundsWithDateAndCurrencyAndHidesCode()
    {
        var b = await Browser.SignIn();
        var html = await b.Get("IFS.aspx");
        Assert.Contains("<td>Growth Fund</td><td>01-04-2015</td><td>10.00</td><td>Indian Rupee[INR]</td>", html);
        Assert.DoesNotContain("GF01", html);
    }

    [Fact]
    public async Task FilterRowFiltersAndAllClearsIt()
    {
        var b = await Browser.SignIn();
        await b.Get("IFS.aspx");
        Assert.Contains("dxgvFilterRow", await b.Callback("IFSGrid", "Cssss"));
        var filtered = await b.Callback("IFSGrid", "F", ("IFSGrid$Filter0", "growth"));
        Assert.Contains("Growth Fund", filtered);
        Assert.DoesNotContain("Dollar Income Fund", filtered);
        var all = await b.Callback("IFSGrid", "CAll");
        Assert.Contains("Dollar Income Fund", all);
        Assert.DoesNotContain("GF01", all);
    }

    [Theory]
    [InlineData("1", "application/pdf", "%PDF")]
    [InlineData("2", "application/vnd.ms-excel", "")]
    [InlineData("3", "application/rtf", "{\\rtf1")]
    [InlineData("4", "text/csv", "Name,")]
    public async Task ExportsTheGrid(string choice, string type, string start)
    {
        var b = await Browser.SignIn();
        await b.Get("IFS.aspx");
        var r = await b.Send(("__EVENTTARGET", "cmbExport"), ("cmbExport", choice));
        Assert.Equal(type, r.Content.Headers.ContentType.MediaType);
        // Latin1 maps each byte to one character, so the binary answers can be searched for the
        // fund name as text.
        var text = System.Text.Encoding.Latin1.GetString(await r.Content.ReadAsByteArrayAsync());
        Assert.StartsWith(start, text);
        Assert.Contains("Growth Fund", text);
    }

    static async Task<Browser> AddFund(string name)
    {
        var b = await Browser.SignIn();
        await b.Get("IFS.aspx");
        var form = await b.Post(("btnAdd", "Add New"));
        Assert.Contains("IFSGrid$EditForm$txtName", form);
        Assert.DoesNotContain("txtCurrentValue", form);
        var saved = await b.Callback("IFSGrid", "U", ("IFSGrid$EditForm$txtName", name), ("IFSGrid$EditForm$txtDOInc", "05-06-2021"), ("IFSGrid$EditForm$ddlCurrency", "2"));
        // The saved row shows the date in the form it was typed, an empty value cell, and currency
        // 2 as US Dollar.
        Assert.Contains("<td>" + name + "</td><td>05-06-2021</td><td></td><td>US Dollar[USD]</td>", saved);
        return b;
    }

    [Fact]
    public async Task AddNewStoresTheFundPastTheTenth()
    {
        // Eleven adds are made, each from a new sign-in, so the last fund is stored after at least
        // ten others.
        for (var i = 0; i < 11; i++) await AddFund("Added Fund " + i);
    }

    [Fact]
    public async Task DeleteRemovesTheFund()
    {
        var b = await AddFund("Doomed Fund");
        // The id is taken from the first DeleteRow call after the fund's name, searching the page
        // and a fresh grid callback together.
        var id = System.Text.RegularExpressions.Regex.Match(b.Html + await b.Callback("IFSGrid", "C"), @"Doomed Fund</td>.*?DeleteRow\('(\d+)'\)").Groups[1].Value;
        Assert.DoesNotContain("Doomed Fund", await b.Callback("IFSGrid", "CDelete~" + id));
    }

    [Fact]
    public async Task ClientInfoDownloadsExcelOrSaysNoData()
    {
        var b = await Browser.SignIn();
        await b.Get("IFS.aspx");
        Assert.Contains("\"cpIsSpData\":\"NoData\"", await b.Callback("IFSGrid", "CClientInfo~NOBODY"));
        Assert.Contains("\"cpIsSpData\":\"Export\"", await b.Callback("IFSGrid", "CClientInfo~UCC001"));
        // After the Export answer, posting the Excel button returns an xlsx package, a zip whose
        // shared strings hold the client's text.
        var r = await b.Send(("btnExcelExport", "Excel"));
        var zip = new ZipArchive(await r.Content.ReadAsStreamAsync());
        var text = new StreamReader(zip.GetEntry("xl/sharedStrings.xml").Open()).ReadToEnd();
        Assert.Contains("Sample Broking Ltd - MCX - COMM", text);
        Assert.Contains("Asha Mehta", text);
    }
}
