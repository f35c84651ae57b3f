<%@ WebHandler Language="C#" Class="Lookup" %>
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;

/// <summary>
/// The look-up behind CallAjax: ?key=GroupHrchyCH (charge groups), Customer, Group or Product and the
/// typed text; answers [["Name[Code]", "id"], ...] as JSON.
/// </summary>
public class Lookup : IHttpHandler
{
    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        string sql;
        switch (context.Request.QueryString["key"])
        {
            case "GroupHrchyCH": sql = "ChargeGroup_Name+'['+ChargeGroup_Code+']', ChargeGroup_Code from Master_ChargeGroup where ChargeGroup_Type='2' and (lower(ChargeGroup_Name) like @Text or lower(ChargeGroup_Code) like @Text)"; break;
            case "Group": sql = "ChargeGroup_Name+'['+ChargeGroup_Code+']', ChargeGroup_Code from Master_ChargeGroup where ChargeGroup_Type='1' and (lower(ChargeGroup_Name) like @Text or lower(ChargeGroup_Code) like @Text)"; break;
            case "Customer": sql = "cnt_Name+'['+cnt_UCC+']', cnt_internalId from tbl_master_contact where (lower(cnt_Name) like @Text or lower(cnt_UCC) like @Text)"; break;
            case "Product": sql = "Products_Name+'['+Products_ShortName+']', Products_ID from Master_Products where (lower(Products_Name) like @Text or lower(Products_ShortName) like @Text)"; break;
            default: throw new HttpException(400, "Unknown look-up");
        }
        DataTable dt = new DataTable();
        using (SqlDataAdapter adapter = new SqlDataAdapter("select top 10 " + sql, ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            adapter.SelectCommand.Parameters.AddWithValue("@Text", "%" + (context.Request.QueryString["text"] ?? "").Trim().ToLower() + "%");
            adapter.Fill(dt);
        }
        context.Response.ContentType = "application/json";
        string[] items = new string[dt.Rows.Count];
        for (int i = 0; i < dt.Rows.Count; i++)
            items[i] = "[" + HttpUtility.JavaScriptStringEncode(dt.Rows[i][0].ToString(), true) + "," + HttpUtility.JavaScriptStringEncode(dt.Rows[i][1].ToString(), true) + "]";
        context.Response.Write("[" + string.Join(",", items) + "]");
    }
}
