// Reads the database where a page shows nothing.
public static class Database
{
    public static string Query(string sql)
    {
        // Runs the query through psql over the /tmp socket on port 55432. The -At options print
        // bare unaligned rows, one per line, without headers.
        var psql = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("psql", ["-h", "/tmp", "-p", "55432", "-U", "postgres", "-d", "backoffice", "-Atc", sql]) { RedirectStandardOutput = true });
        var text = psql.StandardOutput.ReadToEnd().Trim();
        psql.WaitForExit();
        return text;
    }
}
