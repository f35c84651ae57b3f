/*
 * Lists the rows of Master_IFS in a DevExpress grid and serves that grid's callbacks, exports and
 * deletes. Every request rebuilds the select command and binds the grid, so callbacks and exports
 * always have a query to run. The custom callback reads a command from its parameter string and
 * reports results to the client through JSProperties. A "ClientInfo" callback leaves a DataSet in
 * Session["dsFetch"], which the Excel button later writes to a file, so that callback must come
 * first.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using BusinessLogicLayer;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxGridView.Export;
using DevExpress.Web.ASPxTabControl;

public partial class management_Master_IFS : System.Web.UI.Page
{

    string cBranchId = "";
    public string pageAccess = "";
    DBEngine oDBEngine = new DBEngine(string.Empty);
    DataSet ds = new DataSet();
    int NoOfRow;
    string AllUserCntId;
   static string Checking;
    /// <summary>
    /// Filled by btnExcelExport_Click and read as the first heading row by ExportToExcel_Generic,
    /// so the click handler must set it before calling the export.
    /// </summary>
    string strheading = string.Empty;
    GenericMethod oGenericMethod;
    /// <summary>
    /// Runs the page access check and the column setting only on the first request, not on
    /// postbacks.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string PageUrl = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(PageUrl);
            string strCustomerCode = string.Empty;
            if (System.Configuration.ConfigurationManager.AppSettings["CustomerCode"] != null)
            {
                strCustomerCode = System.Configuration.ConfigurationManager.AppSettings["CustomerCode"];
                // When the CustomerCode setting is "1", the Code column is hidden; any other value
                // or a missing key leaves it shown.
                if (strCustomerCode == "1")
                {
                    IFSGrid.Columns["Code"].Visible = false;
                }
            }
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
        }

        // Both branches assign the query, so the data source has a select command on the first
        // load and on every postback or callback.
        if (!Page.IsPostBack)
        {
            AssignQuery();
        }
        else
        {
            AssignQuery();
        }
        Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
    }

    protected void AssignQuery()
    {
        // The aliases are the field names the grid uses, such as Code hidden in Page_PreInit.
        // Style 105 gives dd-mm-yyyy dates. The currency subquery builds "Name[CODE]", so a name
        // "Euro" with code " EUR " shows as "Euro[EUR]".
        IFSDataSource.SelectCommand = "select IFS_ID as Id,IFS_Name as Name,IFS_Code as Code,convert(varchar(10),IFS_DOInc,105) as DOInc,IFS_FaceValue as Face_Value,(select Currency_Name+'['+ltrim(rtrim(Currency_AlphaCode))+']' from master_currency where Currency_ID=IFS_Currency) as Currency,IFS_Units as Units_Issued,IFS_FundInvested as Fund_Invested,IFS_CurrentValue as Fund_Value,IFS_NAV as Current_NAV from Master_IFS ";
        IFSGrid.DataBind();
    }

    protected void cmbExport_SelectedIndexChanged(object sender, EventArgs e)
    {
        // int.Parse throws if the item value is not numeric. Values outside 1 to 4 match no case
        // and write nothing.
        int value = int.Parse(cmbExport.SelectedItem.Value.ToString());

        switch (value)
        {


            case (1):
                exporter.WritePdfToResponse();
                break;
            case (2):
                exporter.WriteXlsToResponse();
                break;
            case (3):
                exporter.WriteRtfToResponse();
                break;
            case (4):
                exporter.WriteCsvToResponse();
                break;
        }
    }


   /// <summary>
   /// Opens the grid's insert form, then hides the tab named "IFS" in the page control of the edit
   /// form template.
   /// </summary>
   protected void addnew(object sender, EventArgs e)
    {
        IFSGrid.AddNewRow();
        ASPxPageControl pageControl = IFSGrid.FindEditFormTemplateControl("ASPxPageControl1") as ASPxPageControl;
        TabPage tabAddOns = pageControl.TabPages.FindByName("IFS");
        tabAddOns.Visible = false;
   }
    
    protected void IFSGrid_CustomJSProperties(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewClientJSPropertiesEventArgs e)
    {
        // Set on every render of the client properties, so client script always sees "ADD" in
        // cpInsertError.
        e.Properties["cpInsertError"] = "ADD";
    }

    protected void IFSGrid_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        // Reset first so the client sees only what this callback sets: "Export", "NoData" or
        // nothing.
        IFSGrid.JSProperties["cpIsSpData"] = null;
        IFSGrid.ClearSort();
        // The checks are separate ifs, not else-ifs. A parameter without '~' splits into itself,
        // so "All" or "" never matches the Delete test below.
        if (e.Parameters == "ssss")
        {
            IFSGrid.Settings.ShowFilterRow = true;
        }

        if (e.Parameters == "All")
        {
            IFSGrid.FilterExpression = string.Empty;
            Checking="All";
            AssignQuery();
        }
        if (e.Parameters == "")
        {
            AssignQuery();
        }

        if (e.Parameters.Contains("ClientInfo"))
        {
            // The text after the first '~' is the client value, so "ClientInfo~X" passes "X".
            string ClientInfo = e.Parameters.Split('~')[1];
            ds = FetchClientInfo(ClientInfo);
            // Cleared before the check so a NoData result leaves no earlier dataset behind for the
            // Excel export.
            Session["dsFetch"] = null;
            oGenericMethod = new GenericMethod();
            if (!oGenericMethod.isObjNull("DS", ds, 1))
            {
                IFSGrid.JSProperties["cpIsSpData"] = "Export";
                Session["dsFetch"] = ds;
            }
            else
            {
                IFSGrid.JSProperties["cpIsSpData"] = "NoData";
            }
        }


        // Expects "Delete~id"; for "Delete~17" the procedure gets IFS_ID "17" and the user id from
        // the session.
        if (e.Parameters.Split('~')[0] == "Delete")
        {
            string reqconnectStr = System.Configuration.ConfigurationSettings.AppSettings["DBConnectionDefault"];
            SqlConnection sqlCon = new SqlConnection(reqconnectStr);
            sqlCon.Open();
            SqlCommand cmd = new SqlCommand("PRC_IFSINSERTUPDATEFETCHDELETE", sqlCon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Action", "DeleteIFS");
            cmd.Parameters.AddWithValue("@IFS_ID", e.Parameters.Split('~')[1]);
            cmd.Parameters.AddWithValue("@USERID", HttpContext.Current.Session["userid"]);
            // The finally closes the connection even if the procedure throws. Only a successful
            // run reaches the rebind on the next line.
            try { cmd.ExecuteNonQuery(); }
            finally { sqlCon.Close(); }
            IFSGrid.DataBind();
        }


    }
    /// <summary>
    /// Calls the ClientInfo procedure with three varchar parameters: the fixed call kind "Contact",
    /// the client value and the trimmed company id from the session. The result is also kept in the
    /// ds field.
    /// </summary>
    private DataSet FetchClientInfo(string Client)
    {
        string[] param = { "WhichCall", "AllClientOrUCC", "CompanyID" };
        string[] strType = { "V", "V", "V" };
        string[] value = { "Contact", Client, HttpContext.Current.Session["LastCompany"].ToString().Trim() };
        ds = SQLProcedures.SelectProcedureArrDS("ClientInfo", param, strType, value);
        return ds;
    }
    protected void btnExcelExport_Click(object sender, EventArgs e)
    {
        strheading = "Export DateTime : " + oDBEngine.GetDate(113) + " ; ";
        // Expects a DataSet that an earlier ClientInfo callback stored; only its first table is
        // exported.
        DataSet Ds = (DataSet)Session["dsFetch"];
        ExportToExcel_Generic(Ds.Tables[0], "2007");
    }

    private void ExportToExcel_Generic(DataTable Dt, string ExcelVersion)
    {
        DBEngine oDBEngine = new DBEngine(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]);
        oGenericMethod = new GenericMethod();
        GenericExcelExport oGenericExcelExport = new GenericExcelExport();
        String filePath = "";
        string date = oDBEngine.GetDate(113);
        // Colons and spaces are removed from the date text to make the file name, so "10:15 30"
        // would become "101530".
        string fileDateTime = date.Replace(":", "");
        fileDateTime = fileDateTime.Replace(" ", "");
        // Takes the company name from the first row found for the session's company; it becomes
        // the second heading row together with the segment name.
        DataTable dt = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId='" + HttpContext.Current.Session["LastCompany"].ToString() + "'");
        string[] strHead = new string[3];
        strHead[0] = strheading;
        strHead[1] = dt.Rows[0][0].ToString() + " - " + HttpContext.Current.Session["Segmentname"].ToString();
        strHead[2] = "Client Information";
        string FileName = "ClientInfo_" + fileDateTime;
        oGenericMethod.IsDirectoryExist("~/Documents/ClientInfo/", true);
        filePath = "~/Documents/ClientInfo/";
        string[] strHeadType = { "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V", "V" };
        // The width and alignment arrays each hold 33 entries and are read position by position
        // with the type array.
        string[] strHeadWidth = { "150", "30", "30", "70", "50", "50", "150", "10", "10", "30", "70", "10", "20", "70", "50", "50", "150", "150", "70", "50", "50", "30", "20", "30", "100", "100", "30", "30", "13", "12", "12", "20", "150", };
        string[] strHeadAlign = { "50", "12", "5", "15", "15", "15", "45", "15", "15", "15", "15", "10", "10", "20", "20", "20", "60", "60", "20", "20", "20", "20", "10", "15", "30", "30", "15", "15", "12", "13", "15", "12", "30" };
        oGenericExcelExport.ExportToExcel(strHeadType, strHeadWidth, strHeadAlign, Dt, Server.MapPath(filePath), ExcelVersion, FileName, strHead, null);
    }
    protected void IFSGrid_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
    }
}
