/*
 * Checks that valid credentials reach the grid page, while a wrong password shows an error and
 * redirects later pages to login.
 */
using Xunit;

public class SignInTests
{
    [Fact]
    public async Task RightPasswordOpensThePagesWrongOneSaysSo()
    {
        var b = await Browser.SignIn();
        Assert.Contains("IFSGrid", b.Html);
        var wrong = await Browser.SignIn("admin", "nope");
        Assert.Contains("Invalid login id or password", wrong.Html);
        Assert.Contains("Login.aspx", await wrong.Get("IFS.aspx"));
    }
}
