/*
 * Uploads a small CSV to the STT import page. It checks the stored record types, the confirm
 * prompt for a date already imported, the empty temp folder afterwards, and the error shown when
 * no file is sent.
 */
using System.Text;
using Xunit;

public class SttImportTests
{
    /// <summary>
    /// The first column is the record type: one 10 line, one 20 line and two 30 lines.
    /// </summary>
    static readonly byte[] Csv = Encoding.ASCII.GetBytes("10,NSE,STT\n20,2026-12-10,CM\n30,2026-12-10,RELIANCE,EQ,250.00\n30,2026-12-10,INFY,EQ,75.00\n");
    /// <summary>
    /// Record types for that date are joined in id order, so a clean import reads 20,30,30 and the
    /// 10 line is not stored.
    /// </summary>
    const string Rows = "select string_agg(STTCM_RecordType, ',' order by STTCM_ID) from Trans_STTCM where STTCM_Date = '2026-12-10'";

    [Fact]
    public async Task ImportsAskAgainForTheSameDateAndSaysWhenItFails()
    {
        var b = await Browser.SignIn();
        await b.Get("sttcmiframe.aspx");
        Assert.Contains("Successfully Uploaded", await b.Upload("stt.csv", Csv, ("BtnSave", "Import")));
        Assert.Equal("20,30,30", Database.Query(Rows));
        Assert.Contains("STT For Date Already Exists ! Import Again?", await b.Upload("stt.csv", Csv, ("BtnSave", "Import")));
        Assert.Contains("File Successfully Uploaded", await b.Post(("btnYes", "Yes")));
        // Answering yes replaces the day's rows instead of adding to them.
        Assert.Equal("20,30,30", Database.Query(Rows));
        await b.Upload("stt.csv", Csv, ("BtnSave", "Import"));
        // Answering no imports nothing.
        Assert.DoesNotContain("Uploaded", await b.Post(("btnNo", "No")));
        Assert.Empty(Directory.GetFiles("/var/tmp/backoffice/stt"));
        Assert.Contains("Error importing. Please try again", await b.Upload(null, null, ("BtnSave", "Import")));
    }
}
