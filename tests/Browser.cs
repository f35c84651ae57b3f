/*
 * Acts as one browser session against the running site, keeping the last page's HTML, its URL and
 * the form fields read from it. Get and Post replace the fields with the new page's and make it
 * the target of the next post. Send and Callback post every field with the caller's changes on
 * top, and Upload sends them as multipart data. SignIn comes first, since later requests reuse the
 * cookies it collects.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

// Drives the running site (start.sh) as a browser does: sign in, pages, form posts and client callbacks
// with every field the form holds, uploads.
public class Browser
{
    readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080/") };
    public string Html = "";
    public Dictionary<string, string> Fields = new();
    string url = "";

    public static async Task<Browser> SignIn(string login = "admin", string password = "admin123")
    {
        var b = new Browser();
        await b.Get("Login.aspx");
        await b.Post(("txtUserName", login), ("txtPassword", password), ("btnLogin", "Sign in"));
        return b;
    }

    public async Task<string> Get(string page)
    {
        url = page;
        Fields.Clear();
        return Read(await http.GetStringAsync(page));
    }

    string Read(string html)
    {
        Assert.DoesNotContain("exceptionMessage", html);
        foreach (Match m in Regex.Matches(html, @"<input\b[^>]*>|<select\b[^>]*>.*?</select>", RegexOptions.Singleline))
        {
            string Attr(string a) => WebUtility.HtmlDecode(Regex.Match(m.Value, "\\b" + a + "=\"([^\"]*)\"").Groups[1].Value);
            // Skips what a browser would not submit: fields without a name, disabled ones,
            // unchecked radio buttons and check boxes, and submit and file inputs. Callers add a
            // clicked button themselves.
            if (Attr("name") == "" || m.Value.Contains("disabled=") || (Regex.IsMatch(m.Value, "type=\"(radio|checkbox)\"") && !m.Value.Contains("checked")) || Regex.IsMatch(m.Value, "type=\"(submit|file)\"")) continue;
            var option = Regex.Match(m.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (!option.Success) option = Regex.Match(m.Value, "<option value=\"([^\"]*)\"");
            Fields[Attr("name")] = m.Value.StartsWith("<select") ? WebUtility.HtmlDecode(option.Groups[1].Value) : Attr("value");
        }
        return Html = html;
    }

    public async Task<HttpResponseMessage> Send(params (string, string)[] changes)
    {
        foreach (var (k, v) in changes) Fields[k] = v;
        var r = await http.PostAsync(url, new FormUrlEncodedContent(Fields));
        // Only __CALLBACKID is dropped, so the next post is an ordinary postback, while
        // __CALLBACKPARAM stays in Fields.
        Fields.Remove("__CALLBACKID");
        return r;
    }

    public async Task<string> Post(params (string, string)[] changes)
    {
        var r = await Send(changes);
        // The next post goes to the page the response came from, so a redirect after sign-in moves
        // the browser on.
        url = r.RequestMessage.RequestUri.PathAndQuery.TrimStart('/');
        Fields.Clear();
        return Read(await r.Content.ReadAsStringAsync());
    }

    /// <summary>A client callback to the control; the answer's inputs replace the page's, as the client script does.</summary>
    public async Task<string> Callback(string target, string param, params (string, string)[] changes)
    {
        var text = await (await Send([.. changes, ("__CALLBACKID", target), ("__CALLBACKPARAM", param)])).Content.ReadAsStringAsync();
        // ASP.NET starts the text of a failed callback with e, so such an answer fails the test
        // and shows its text.
        Assert.False(text.StartsWith('e'), text);
        var html = Html;
        // Read overwrites same-named fields with the answer's inputs and keeps the rest. Html is
        // then put back so it still holds the full page.
        Read(text);
        Html = html;
        return text;
    }

    public async Task<string> Upload(string file, byte[] content, params (string, string)[] fields)
    {
        var form = new MultipartFormDataContent();
        foreach (var (k, v) in Fields.Select(f => (f.Key, f.Value)).Concat(fields)) form.Add(new StringContent(v), k);
        if (content != null) form.Add(new ByteArrayContent(content), "OFDSelectFile", file);
        var r = await http.PostAsync(url, form);
        Fields.Clear();
        return Read(await r.Content.ReadAsStringAsync());
    }
}
