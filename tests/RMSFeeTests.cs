/*
 * Tests the fee add/edit page through a signed-in browser session: the form's defaults, saving,
 * refusing a duplicate save, editing, and the page's callbacks and lookups. Each test signs in
 * again, so no session is shared between tests. The save test depends on its order. The first post
 * saves and the same post repeated is refused. The stored row's id is then read from the database
 * so the page can be reopened in edit mode.
 */
using Xunit;

public class RMSFeeTests
{
    [Fact]
    public async Task AddFormShowsCompanySegmentTodayAndAccountLists()
    {
        var b = await Browser.SignIn();
        var html = await b.Get("RMSFeeAdd.aspx?id=ADD");
        // The three defaults are compared as one tuple, so a failure shows company, segment and
        // today's date (day-month-year) together.
        Assert.Equal(("COR0000001", "3", DateTime.Today.ToString("dd-MM-yyyy")), (b.Fields["ddlcmpname"], b.Fields["ddlsegment"], b.Fields["Dateedit"]));
        // Carriage returns are stripped so the markup match holds for either line ending, and the
        // placeholder must come first and be selected.
        Assert.Contains("<option selected=\"selected\" value=\"--Select --\">--Select --</option>\n\t<option value=\"SYSTM00001\">", html.Replace("\r", ""));
        Assert.True(b.Fields.ContainsKey("txtGroup"));
        // A second user with other credentials must not get the group field.
        var fo = await Browser.SignIn("fodesk", "fo123");
        await fo.Get("RMSFeeAdd.aspx?id=ADD");
        Assert.False(fo.Fields.ContainsKey("txtGroup"));
    }

    [Fact]
    public async Task SavesANewFeeOnceADateThenEditsIt()
    {
        var b = await Browser.SignIn();
        await b.Get("RMSFeeAdd.aspx?id=ADD");
        (string, string)[] fee = [("Dateedit", "20-12-2026"), ("txtAmount", "40"), ("txtSlab", "5000"), ("ddltaxapp", "N"), ("txtGroup", "Retail Charges[CG001]"), ("txtGroup_hidden", "CG001"), ("Button1", "Save")];
        Assert.Contains("winclose();", await b.Post(fee));
        // Posting the identical fee again gives an empty alert instead of closing the window.
        Assert.Contains("ALERT('');", await b.Post(fee));
        // The spread repeats the date and slab keys with new values, and a non-numeric slab makes
        // the save fail with this alert.
        Assert.Contains("ALERT('The fee could not be saved.');", await b.Post([.. fee, ("Dateedit", "21-12-2026"), ("txtSlab", "five")]));
        // The new row is found by its saved values, because the page does not return the id.
        var id = Database.Query("select RMSFee_ID from Config_RMSFee where RMSFee_DateFrom = '2026-12-20' and RMSFee_Amount = 40 and RMSFee_Slab = 5000 and RMSFee_SrvTax = 'N' and RMSFee_SegmentID = 3");
        await b.Get("RMSFeeAdd.aspx?id=" + id);
        Assert.Equal(("40.00", "Retail Charges[CG001]", "CG001"), (b.Fields["txtAmount"], b.Fields["txtGroup"], b.Fields["txtGroup_hidden"]));
        // After the reload the amount shows two decimals, so 45.5 reads back as 45.50.
        Assert.Contains("winclose();", await b.Post(("txtAmount", "45.5"), ("Button1", "Save")));
        await b.Get("RMSFeeAdd.aspx?id=" + id);
        Assert.Equal("45.50", b.Fields["txtAmount"]);
        // In edit mode the date is shown but disabled.
        Assert.Contains("value=\"20-12-2026\" name=\"Dateedit\" disabled", b.Html);
    }

    [Fact]
    public async Task CallbacksAnswerFromTheAccountsAndCompanies()
    {
        var b = await Browser.SignIn();
        await b.Get("RMSFeeAdd.aspx?id=ADD");
        // Each argument is a prefix and an id joined by a tilde, and the reply ends with the same
        // prefix and Y or N, so EndsWith checks both.
        foreach (var (arg, answer) in new[] { ("AccRel~SYSTM00001", "AccRel~Y"), ("AccRel~RMS0000001", "AccRel~N"), ("AccUnRel~SYSTM00001", "AccUnRel~Y"),
            ("Trancharge~BRK0000001", "Trancharge~Y"), ("Trancharge~RMS0000001", "Trancharge~N"), ("Segment~COR0000001", "Segment~Y"), ("Segment~COR0000002", "Segment~N") })
            Assert.EndsWith(answer, await b.Callback("__Page", arg));
        // The sub-account callback takes the letter C followed by an account id and answers with
        // option markup.
        Assert.Contains("<option value=\"CLT0000002\">Ravi Kumar</option>", await b.Callback("ddlrsubacc", "CSYSTM00001"));
        // A lookup answers with a JSON array of label and value pairs.
        Assert.Equal("[[\"Retail Charges[CG001]\",\"CG001\"]]", await b.Get("Lookup.ashx?key=GroupHrchyCH&text=retail"));
    }
}
