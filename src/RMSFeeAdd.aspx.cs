#region NameSpaces
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Configuration;
using System.Web.UI.WebControls;
using BusinessLogicLayer;
#endregion

public partial class management_RMSFeeAdd : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    private DataTable DT = new DataTable();
    private DBEngine oDBEngine = new DBEngine(ConfigurationSettings.AppSettings["DBConnectionDefault"]);
    private int ID;
    private string data;
    private string ar2;
    private string ar1;
    private string lastSegment;
    private string[,] groupName;
    private string createdate;
    private string createuser;
    private string lastmodifyuser;
    private string modifydate;
    private string group;
    private string segment;
    private string reacc;
    private string unreacc;
    private string ledgertype;
    private string acc;
    private string unacc;
    private decimal edurate;
    private decimal highedurate;
    private decimal taxrate;
    private decimal swachhbharat;

    protected void Page_Load(object sender, System.EventArgs e)
    {
        AccessDataSourceaccount.SelectCommand = "SELECT MainAccount_Name,MainAccount_AccountCode FROM [Master_MainAccount]";
        ddlunracc.DataBind();
        if (!IsPostBack)
        {
            ShowForm();
            txtGroup.Attributes.Add("onkeyup", "CallAjax(this,'GroupHrchyCH',event)");
            if (Session["userlastsegment"].ToString() == "3")
            {
                txtGroup.Enabled = false;
                lbl6.Enabled = false;
            }
            else
            {
                txtGroup.Enabled = true;
                lbl6.Enabled = true;
            }
        }
        lastSegment = Session["userlastsegment"].ToString();
        string Segvalue = "<script language='javascript'>Valueseg('" + lastSegment + "');</script>";
        ClientScript.RegisterStartupScript(this.GetType(), "JScript", Segvalue);
        String cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", "context");
        String callbackScript = "function CallServer(arg, context){ " + cbReference + ";}";
        Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CallServer", callbackScript, true);
        hdType.Value = Session["userlastsegment"].ToString();
        Button1.Attributes.Add("Onclick", "Javascript:return textValidation();");
    }





    protected void ddlrsubacc_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        FillSubAccount(e.Parameter);
    }
    protected void FillSubAccount(string account)
    {
        if (string.IsNullOrEmpty(account)) return;
        AccessDataSourceSubAcc.SelectParameters[0].DefaultValue = account;
        ddlrsubacc.DataBind();
    }
    protected void ddlunrsubacc_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        FillUnSubAccount(e.Parameter);
    }
    protected void FillUnSubAccount(string account)
    {
        if (string.IsNullOrEmpty(account)) return;
        AccessDataSourceSubAcc.SelectParameters[0].DefaultValue = account;
        ddlunrsubacc.DataBind();
    }
    private void ShowForm()
    {
        if (Request.QueryString["id"].Contains("ADD"))//For Add
        {
            ddlcmpname.Value = Session["LastCompany"].ToString();
            string[,] exchres;
            exchres = oDBEngine.GetFieldValue("tbl_master_segment", "seg_name", " seg_id='" + HttpContext.Current.Session["userlastsegment"].ToString().Replace("'", "''") + "'", 1);
            if (exchres[0, 0] != "n")
            {
                ddlsegment.Text = exchres[0, 0];
            }
            ddlcmpname.ClientEnabled = false;
            ddlsegment.ClientEnabled = false;
            ddlunracc.Items.Insert(0, new DevExpress.Web.ASPxEditors.ListEditItem("--Select --"));
            ddlunracc.Value = "--Select --";
            ddlrmainacc.Items.Insert(0, new DevExpress.Web.ASPxEditors.ListEditItem("--Select --"));
            ddlrmainacc.Value = "--Select --";
            ddlcmpname.SelectedIndex.Equals(0);
            txtSlab.Text = "";
            txtedurate.Text = "";
            txtAmount.Text = "";
            Dateedit.Value = null;
            Dateedit.Value = oDBEngine.GetDate();
            HttpContext.Current.Session["KeyVal"] = 0;

        }
        else
        {
            Dateedit.Enabled = false;
            if (Request.QueryString["id"] != null)
            { ID = int.Parse(Request.QueryString["id"]); HttpContext.Current.Session["KeyVal"] = ID; }



            string[,] data;
            if (ID != 0)
            {
                data = oDBEngine.GetFieldValue(" Config_RMSFee ", " RMSFee_CompanyID, RMSFee_SegmentID,RMSFee_DateFrom,RMSFee_Amount,RMSFee_Slab, RMSFee_SrvTax, RMSFee_ApplicableFor," +
                    "RMSFee_ChargeGroup"
                    , " RMSFee_ID=" + ID, 8);
            }
            else
            {
                data = oDBEngine.GetFieldValue(" Config_RMSFee ", " RMSFee_CompanyID, RMSFee_SegmentID,RMSFee_DateFrom,RMSFee_Amount,RMSFee_Slab, RMSFee_SrvTax, RMSFee_ApplicableFor," +
                    "RMSFee_ChargeGroup"
                    , " RMSFee_ID=" + ID, 8);

            }
            ddlsegment.ClientEnabled = false;
            ddlcmpname.Value = data[0, 0];
            ddlsegment.Value = data[0, 1].Trim();
            ddlcmpname.ClientEnabled = false;
            if (data[0, 2] != "")
            {
                Dateedit.Value = Convert.ToDateTime(data[0, 2]);//'Date
            }
            else
            {
                Dateedit.Value = null;
            }
            txtAmount.Text = data[0, 3];
            txtSlab.Text = data[0, 4];
            ddltaxapp.SelectedValue = data[0, 5];

            cmbcharge.SelectedValue = data[0, 6];


            if (data[0, 7].Trim() == "")
            {
                txtGroup.Text = "";
            }
            else
            {
                groupName = oDBEngine.GetFieldValue("Master_ChargeGroup", "(isnull(ChargeGroup_Name,''))+'[' + ChargeGroup_Code+']'as d", "ChargeGroup_Type='2'and ChargeGroup_Code='" + data[0, 7].Replace("'", "''") + "'", 1);
                txtGroup.Text = groupName[0, 0];
                txtGroup_hidden.Text = data[0, 7];
            }
            txtedurate.Text = "";

        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {

        createuser = HttpContext.Current.Session["userid"].ToString();
        if (int.Parse(HttpContext.Current.Session["KeyVal"].ToString()) != 0)
        {
            lastmodifyuser = HttpContext.Current.Session["userid"].ToString();
        }
        else
        {
            lastmodifyuser = "";
        }
        if (int.Parse(HttpContext.Current.Session["KeyVal"].ToString()) != 0)
        {
            modifydate = oDBEngine.GetDate().ToString();
        }
        else
            modifydate = "";
        if (int.Parse(HttpContext.Current.Session["KeyVal"].ToString()) != 0)
        {
            string connectionString = ConfigurationSettings.AppSettings["DBConnectionDefault"];
            System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(connectionString);
            System.Data.SqlClient.SqlCommand cmd = null;
            try
            {
                sqlConnection.Open();
                cmd = new System.Data.SqlClient.SqlCommand("RMSFee_Update", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@RMSFee_ID", int.Parse(HttpContext.Current.Session["KeyVal"].ToString()));
                if (ddlcmpname.SelectedItem != null) { cmd.Parameters.AddWithValue("@RMSFee_CompanyID", ddlcmpname.SelectedItem.Value); } else { cmd.Parameters.AddWithValue("@RMSFee_CompanyID", ""); }
                if (ddlsegment.SelectedItem != null) { cmd.Parameters.AddWithValue("@RMSFee_SegmentID", ddlsegment.SelectedItem.Value); } else { cmd.Parameters.AddWithValue("@RMSFee_SegmentID", ""); }

                if (txtGroup_hidden.Text != "") { cmd.Parameters.AddWithValue("@RMSFee_ChargeGroup", txtGroup_hidden.Text); } else { cmd.Parameters.AddWithValue("@RMSFee_ChargeGroup", ""); }
                if (Dateedit.Value != null) { cmd.Parameters.AddWithValue("@RMSFee_DateFrom", Dateedit.Value); } else { cmd.Parameters.AddWithValue("@RMSFee_DateFrom", ""); }

                if (txtSlab.Text != "") { cmd.Parameters.AddWithValue("@RMSFee_Slab", Convert.ToDecimal(txtSlab.Text)); } else { cmd.Parameters.AddWithValue("@RMSFee_Slab", Convert.ToDecimal("0")); }
                if (txtAmount.Text != "") { cmd.Parameters.AddWithValue("@RMSFee_Amount", Convert.ToDecimal(txtAmount.Text)); } else { cmd.Parameters.AddWithValue("@RMSFee_Amount", Convert.ToDecimal("0")); }



                if (ddltaxapp.SelectedItem != null) { cmd.Parameters.AddWithValue("@RMSFee_SrvTax", ddltaxapp.SelectedItem.Value); } else { cmd.Parameters.AddWithValue("@RMSFee_SrvTax", "N"); }
                if (cmbcharge.SelectedItem != null) { cmd.Parameters.AddWithValue("@RMSFee_ApplicableFor", cmbcharge.SelectedItem.Value); } else { cmd.Parameters.AddWithValue("@RMSFee_ApplicableFor", ""); }
                cmd.Parameters.AddWithValue("@RMSFee_ModifyUser", Convert.ToInt32(lastmodifyuser));
                cmd.Parameters.AddWithValue("@RMSFee_ModifyTime", modifydate);
                cmd.ExecuteNonQuery();

                ClientScript.RegisterStartupScript(GetType(), "JScript2", "<script>winclose();</script>");
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (sqlConnection != null) sqlConnection.Dispose();

            }
            ClientScript.RegisterStartupScript(GetType(), "JScript2", "<script>winclose();</script>");
        }
        else
        {
            try
            {
                string dateCheck = "";

                DataTable dtcc = oDBEngine.GetDataTable("select RMSFee_DateFrom from Config_RMSFee where RMSFee_SegmentID='" + Session["Usersegid"].ToString().Replace("'", "''") + "' and RMSFee_CompanyID='" + Session["LastCompany"].ToString().Replace("'", "''") + "' " +
                    "and RMSFee_ChargeGroup='" + txtGroup_hidden.Text.Replace("'", "''") + "' ");
                for (int ij = 0; ij < dtcc.Rows.Count; ij++)
                {
                    if (dtcc.Rows[ij]["RMSFee_DateFrom"].ToString() == Convert.ToString(Dateedit.Value))
                    {
                        dateCheck = "checked";
                        ClientScript.RegisterStartupScript(GetType(), "JScript21", "<script>ALERT('');</script>");
                        break;

                    }
                }
                if (dateCheck != "checked")
                {
                    ddlsegment.Enabled = true;
                    ddlunrsubacc.Enabled = true;
                    ddlrsubacc.Enabled = true;
                    createdate = oDBEngine.GetDate().ToString();
                    Session["cdate"] = createdate;
                    string connectionString = ConfigurationSettings.AppSettings["DBConnectionDefault"];
                    System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(connectionString);
                    System.Data.SqlClient.SqlCommand cmd = null;
                    try
                    {
                        sqlConnection.Open();
                        cmd = new System.Data.SqlClient.SqlCommand("RMSFee_Insert", sqlConnection);
                        cmd.CommandType = CommandType.StoredProcedure;
                        if (ddlcmpname.SelectedItem != null) { cmd.Parameters.AddWithValue("@RMSFee_CompanyID", ddlcmpname.SelectedItem.Value); } else { cmd.Parameters.AddWithValue("@RMSFee_CompanyID", ""); }
                        if (ddlsegment.SelectedItem != null) { cmd.Parameters.AddWithValue("@RMSFee_SegmentID", ddlsegment.SelectedItem.Value); } else { cmd.Parameters.AddWithValue("@RMSFee_SegmentID", ""); }

                        if (txtGroup_hidden.Text != "") { cmd.Parameters.AddWithValue("@RMSFee_ChargeGroup", txtGroup_hidden.Text); } else { cmd.Parameters.AddWithValue("@RMSFee_ChargeGroup", ""); }
                        if (Dateedit.Value != null) { cmd.Parameters.AddWithValue("@RMSFee_DateFrom", Dateedit.Value); } else { cmd.Parameters.AddWithValue("@RMSFee_DateFrom", ""); }

                        if (txtSlab.Text != "") { cmd.Parameters.AddWithValue("@RMSFee_Slab", Convert.ToDecimal(txtSlab.Text)); } else { cmd.Parameters.AddWithValue("@RMSFee_Slab", Convert.ToDecimal("0")); }
                        if (txtAmount.Text != "") { cmd.Parameters.AddWithValue("@RMSFee_Amount", Convert.ToDecimal(txtAmount.Text)); } else { cmd.Parameters.AddWithValue("@RMSFee_Amount", Convert.ToDecimal("0")); }



                        if (ddltaxapp.SelectedItem != null) { cmd.Parameters.AddWithValue("@RMSFee_SrvTax", ddltaxapp.SelectedItem.Value); } else { cmd.Parameters.AddWithValue("@RMSFee_SrvTax", "N"); }
                        if (cmbcharge.SelectedItem != null) { cmd.Parameters.AddWithValue("@RMSFee_ApplicableFor", cmbcharge.SelectedItem.Value); } else { cmd.Parameters.AddWithValue("@RMSFee_ApplicableFor", ""); }
                        cmd.Parameters.AddWithValue("@RMSFee_CreateUser", createuser);
                        if (lastmodifyuser == "") { lastmodifyuser = "0"; } cmd.Parameters.AddWithValue("@RMSFee_ModifyUser", Convert.ToInt32(lastmodifyuser));
                        cmd.Parameters.AddWithValue("@RMSFee_CreateDateTime", createdate);
                        cmd.ExecuteNonQuery();
                        ClientScript.RegisterStartupScript(GetType(), "JScript2", "<script>winclose();</script>");
                    }
                    finally
                    {
                        if (cmd != null) cmd.Dispose();
                        if (sqlConnection != null) sqlConnection.Dispose();

                    }
                }
            }
            catch
            {
                ClientScript.RegisterStartupScript(GetType(), "JScript22", "<script>ALERT('The fee could not be saved.');</script>");
            }
        }
    }

    #region callback+

    void System.Web.UI.ICallbackEventHandler.RaiseCallbackEvent(String eventArgument)
    {
        string[] ArData = eventArgument.Split('~');
        if (ArData[0] == "AccRel")
        {
            Session["Key"] = ArData[1];
            DT = oDBEngine.GetDataTable(" Master_MainAccount ", "MainAccount_SubLedgerType", "MainAccount_AccountCode='" + ArData[1].Replace("'", "''") + "'");
            if (DT.Rows.Count > 0)
            {
                if (DT.Rows[0]["MainAccount_SubLedgerType"].ToString() == "Custom")
                {
                    data = "AccRel" + '~' + 'Y';
                }
                else
                {
                    data = "AccRel" + '~' + 'N';
                }
            }
        }
        if (ArData[0] == "AccUnRel")
        {
            Session["Key"] = ArData[1];
            DT = oDBEngine.GetDataTable(" Master_MainAccount ", "MainAccount_SubLedgerType", " MainAccount_AccountCode='" + ArData[1].Replace("'", "''") + "'");
            if (DT.Rows.Count > 0)
            {
                if (DT.Rows[0]["MainAccount_SubLedgerType"].ToString() == "Custom")
                {
                    data = "AccUnRel" + '~' + 'Y';
                }
                else
                {
                    data = "AccUnRel" + '~' + 'N';
                }
            }
        }
        if (ArData[0] == "Trancharge")
        {
            Session["Key"] = ArData[1];
            DT = oDBEngine.GetDataTable(" Master_MainAccount ", "MainAccount_SubLedgerType", " MainAccount_AccountCode='" + ArData[1].Replace("'", "''") + "'");
            if (DT.Rows.Count > 0)
            {
                if (DT.Rows[0]["MainAccount_SubLedgerType"].ToString() != "None")
                {
                    data = "Trancharge" + '~' + 'Y';
                }
                else
                {
                    data = "Trancharge" + '~' + 'N';
                }
            }
        }
        if (ArData[0] == "Segment")
        {
            Session["Key"] = ArData[1];
            if (Session["userlastsegment"].ToString() == "9" || Session["userlastsegment"].ToString() == "10")
            {
                DT = oDBEngine.GetDataTable("tbl_master_companyDp", "dp_dpid", "dp_companyId='" + ArData[1].Replace("'", "''") + "'");
            }
            else
            {
                DT = oDBEngine.GetDataTable("tbl_master_companyExchange", "exch_segmentId", " exch_compId='" + ArData[1].Replace("'", "''") + "'");
            }

            if (DT.Rows.Count > 0)
            {
                data = "Segment" + '~' + 'Y';
            }
            else
            {
                data = "Segment" + '~' + 'N';
            }
        }

    }

    string System.Web.UI.ICallbackEventHandler.GetCallbackResult()
    {
        return data;
    }
    #endregion
}
