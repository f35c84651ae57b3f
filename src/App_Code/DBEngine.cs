using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;

namespace BusinessLogicLayer
{
    /// <summary>
    /// The pages' way to the database: plain queries built from table, fields and condition, and the
    /// database's clock.
    /// </summary>
    public class DBEngine
    {
        string connectionString;

        public DBEngine(string connectionString)
        {
            this.connectionString = string.IsNullOrEmpty(connectionString) ? ConfigurationManager.AppSettings["DBConnectionDefault"] : connectionString;
        }

        /// <summary>Sends a browser with nobody signed in to the sign-in page.</summary>
        public void Call_CheckPageaccessebility(string pageUrl)
        {
            HttpContext context = HttpContext.Current;
            if (context.Session["userid"] == null)
                context.Response.Redirect("~/Login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(context.Request.RawUrl), true);
        }

        public DateTime GetDate()
        {
            return Convert.ToDateTime(GetDataTable("select getdate()").Rows[0][0]);
        }

        public string GetDate(int style)
        {
            return GetDataTable("select convert(varchar, getdate(), " + style + ")").Rows[0][0].ToString();
        }

        /// <summary>The matching rows' fields as text; [0,0] is "n" when no row matches.</summary>
        public string[,] GetFieldValue(string table, string fields, string where, int count)
        {
            DataTable dt = GetDataTable(table, fields, where);
            if (dt.Rows.Count == 0)
                return new string[,] { { "n" } };
            string[,] values = new string[dt.Rows.Count, count];
            for (int i = 0; i < dt.Rows.Count; i++)
                for (int j = 0; j < count && j < dt.Columns.Count; j++)
                    values[i, j] = dt.Rows[i][j].ToString();
            return values;
        }

        public DataTable GetDataTable(string table, string fields, string where)
        {
            return GetDataTable("select " + fields + " from " + table + (string.IsNullOrEmpty(where) ? "" : " where " + where));
        }

        public DataTable GetDataTable(string sql)
        {
            DataTable dt = new DataTable();
            using (SqlDataAdapter adapter = new SqlDataAdapter(sql, connectionString))
                adapter.Fill(dt);
            return dt;
        }

        /// <summary>Deletes the matching rows and gives how many went.</summary>
        public int DeleteValue(string table, string where)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand("delete from " + table + " where " + where, con))
            {
                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
