/*
 * Signs a user in by matching the login id and password in tbl_master_user. It keeps the user's
 * ids and last segment in session and then redirects.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.Security;

public partial class Login : System.Web.UI.Page
{
    protected void btnLogin_Click(object sender, EventArgs e)
    {
        DataTable dt = new DataTable();
        // The left outer joins keep a user who has no matching exchange or segment row. Those
        // columns come back as DBNull and are stored in session as empty strings.
        using (SqlDataAdapter adapter = new SqlDataAdapter("select u.user_id, u.user_company, u.user_lastsegment, u.user_branchHierarchy, e.exch_internalId, e.exch_segmentId, s.seg_name from tbl_master_user u left outer join tbl_master_companyExchange e on e.exch_compId = u.user_company and e.exch_segId = u.user_lastsegment left outer join tbl_master_segment s on s.seg_id = u.user_lastsegment where u.user_loginId = @LoginId and u.user_password = @Password", ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            adapter.SelectCommand.Parameters.AddWithValue("@LoginId", txtUserName.Text.Trim());
            adapter.SelectCommand.Parameters.AddWithValue("@Password", txtPassword.Text);
            adapter.Fill(dt);
        }
        if (dt.Rows.Count == 0)
        {
            lblMessage.Text = "Invalid login id or password";
            return;
        }
        // If the joins match several rows, only the first is used.
        DataRow row = dt.Rows[0];
        // userid is the key that DBEngine.Call_CheckPageaccessebility tests to tell whether a
        // browser is signed in.
        Session["userid"] = row["user_id"].ToString();
        Session["LastCompany"] = row["user_company"].ToString();
        Session["userlastsegment"] = row["user_lastsegment"].ToString();
        Session["userbranchHierarchy"] = row["user_branchHierarchy"].ToString();
        Session["usersegid"] = row["exch_internalId"].ToString();
        Session["ExchangeSegmentID"] = row["exch_segmentId"].ToString();
        Session["Segmentname"] = row["seg_name"].ToString();
        string returnUrl = Request.QueryString["ReturnUrl"];
        // A ReturnUrl that does not start with "/" is ignored in favour of IFS.aspx.
        Response.Redirect(string.IsNullOrEmpty(returnUrl) || !returnUrl.StartsWith("/") ? "~/IFS.aspx" : returnUrl);
    }
}
