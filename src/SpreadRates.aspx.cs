/*
 * Code-behind for a page that lists, adds, edits and deletes spread rates for one customer or
 * customer group. Page_Load derives a segment label from the session, registers client scripts,
 * and points the grid's data source at the selected customer or group. The grid callback reuses
 * that query and applies filter and sort commands. The panel callback runs form commands sent as
 * "command~id": Add resets the form, Edit loads a rate, Save and SaveUpdate call the stored
 * procedure "Insert_SpreadRates", and Delete removes a row by id. Export writes the grid in the
 * chosen format.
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
using BusinessLogicLayer;
using System.Drawing.Imaging;
using DevExpress.Web.ASPxCallbackPanel;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxTabControl;
using DevExpress.Web.Data;
using System.Data.SqlClient;
using DevExpress.Web.ASPxRoundPanel;
using DevExpress.Web.ASPxPopupControl;

public partial class management_Config_SpreadRates : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Built for each page instance from the "DBConnectionDefault" app setting; only the Delete
    /// command uses it.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Stays empty unless Page_Load finds the session's exchange segment id in its table below.
    /// Page_Load runs earlier in the same request, so by the time the panel callback's Edit command
    /// sends it as "Segmentname", it is already set.
    /// </summary>
    string strSegmentname = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // Page_Load needs "LastCompany", "userbranchHierarchy" and "ExchangeSegmentID" in the
        // session; if any is missing, calling ToString on the null entry throws before anything
        // else runs.
        string strLastCompany = System.Web.HttpContext.Current.Session["LastCompany"].ToString();
        string strUserBranch = Session["userbranchHierarchy"].ToString();
        // Each id appears in only one test, so at most one branch matches and no later test
        // overwrites an earlier match. An id outside this list, for example "19", leaves the label
        // empty.
        if (Session["ExchangeSegmentID"].ToString() == "18")
        {
            strSegmentname = "INMX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "22")
        {
            strSegmentname = "INSX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "23")
        {
            strSegmentname = "INFX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "25")
        {
            strSegmentname = "INBX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "26")
        {
            strSegmentname = "INAX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "27")
        {
            strSegmentname = "INEX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "29")
        {
            strSegmentname = "INPX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "30")
        {
            strSegmentname = "INUX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "31")
        {
            strSegmentname = "INGX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "40")
        {
            strSegmentname = "INOX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "42")
        {
            strSegmentname = "IACX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "43")
        {
            strSegmentname = "HGNH - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "44")
        {
            strSegmentname = "NHUA - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "45")
        {
            strSegmentname = "OCBC - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "46")
        {
            strSegmentname = "STRA - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "47")
        {
            strSegmentname = "ARBE - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "48")
        {
            strSegmentname = "ARBM - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "49")
        {
            strSegmentname = "IIBX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "52")
        {
            strSegmentname = "INKX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "53")
        {
            strSegmentname = "INQX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "54")
        {
            strSegmentname = "INWX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "55")
        {
            strSegmentname = "INRX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "56")
        {
            strSegmentname = "IBPX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "57")
        {
            strSegmentname = "STONX - COMM";
        }
        if (Session["ExchangeSegmentID"].ToString() == "58")
        {
            strSegmentname = "APM - COMM";
        }
        // The segment label, company and branch hierarchy are handed to the client function
        // SetValueforAList on every request, postbacks included.
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "setbalue", "<script>SetValueforAList('" + strSegmentname + "','" + strLastCompany + "','" + strUserBranch + "');</script>");
        // The start date defaults to today only on the first load, so a date the user picked
        // survives later postbacks.
        if (!IsPostBack)
        {
            dtFromDate.Date = System.DateTime.Today;
        }

        ScriptManager.RegisterStartupScript(this, this.GetType(), "JSct", "height();", true);
        ScriptManager.RegisterStartupScript(this, GetType(), "pageload", "Page_Load();", true);
        // The customer wins over the group when both are filled. Each selection counts only when
        // both its visible text and its hidden id are non-empty. If neither qualifies, the data
        // source keeps its current command and parameters.
        if (txtCustomer.Text.Trim() != "" && txtCustomer_hidden.Value != "")
        {
            // The query turns the stored codes into display text: product 'A' becomes "All" and
            // any other code "Specific"; basis 'F' becomes "Fixed per lot" and any other code
            // "Percentage of daily price". Style 106 renders both dates as day, month abbreviation
            // and four-digit year. The left join keeps rates with no matching product (such as
            // product id 0, which is saved for "All"), with a null short name.
            sqlSpreadRates.SelectCommand = "select SpreadRates_ID,SpreadRates_Type,SpreadRates_CustomerID, case when SpreadRates_Products='A' then 'All' else 'Specific' end as SpreadRates_Products,SpreadRates_ProductID,convert(varchar,SpreadRates_FromDate,106) as SpreadRates_FromDate,Convert(varchar,SpreadRates_ToDate,106) as SpreadRates_ToDate,case when SpreadRates_Basis='F' then 'Fixed per lot' else 'Percentage of daily price' end as SpreadRatesBasis,SpreadRates_Rate,Products_ShortName  from config_spreadrates left outer join Master_Products on SpreadRates_ProductID=Products_ID where SpreadRates_CustomerID=@CustomerGroupID";
            // Parameters are cleared before the single one is added, so the same name is never
            // added twice when this runs again in one request.
            sqlSpreadRates.SelectParameters.Clear();
            // Despite its name, "CustomerGroupID" carries whichever id was chosen, customer or
            // group, and is matched against SpreadRates_CustomerID.
            sqlSpreadRates.SelectParameters.Add("CustomerGroupID", txtCustomer_hidden.Value);
            return;
        }
        else if (txtGroup.Text.Trim() != "" && txtGroup_hidden.Value != "")
        {
            sqlSpreadRates.SelectCommand = "select SpreadRates_ID,SpreadRates_Type,SpreadRates_CustomerID, case when SpreadRates_Products='A' then 'All' else 'Specific' end as SpreadRates_Products,SpreadRates_ProductID,convert(varchar,SpreadRates_FromDate,106) as SpreadRates_FromDate,Convert(varchar,SpreadRates_ToDate,106) as SpreadRates_ToDate,case when SpreadRates_Basis='F' then 'Fixed per lot' else 'Percentage of daily price' end as SpreadRatesBasis,SpreadRates_Rate,Products_ShortName  from config_spreadrates left outer join Master_Products on SpreadRates_ProductID=Products_ID where SpreadRates_CustomerID=@CustomerGroupID";
            sqlSpreadRates.SelectParameters.Clear();
            sqlSpreadRates.SelectParameters.Add("CustomerGroupID", txtGroup_hidden.Value);
        }
    }
    protected void cmbExport_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The selected value must be an integer string, or int.Parse throws. 1 exports PDF, 2 XLS,
        // 3 RTF and 4 CSV; any other number does nothing.
        int Val = int.Parse(cmbExport.SelectedItem.Value.ToString());
        switch (Val)
        {
            case 1:
                exporter.WritePdfToResponse();
                break;
            case 2:
                exporter.WriteXlsToResponse();
                break;
            case 3:
                exporter.WriteRtfToResponse();
                break;
            case 4:
                exporter.WriteCsvToResponse();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Rebinds the grid for a client callback. The parameter "s" shows the filter row and "All"
    /// clears the filter expression; any parameter, these included, also clears sorting and rebinds
    /// the data.
    /// </summary>
    protected void gridSpreadRates_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        string strData = e.Parameters;
        // Repeats Page_Load's choice of customer over group, so the rebind below uses the current
        // selection.
        if (txtCustomer.Text.Trim() != "" && txtCustomer_hidden.Value != "")
        {
            sqlSpreadRates.SelectCommand = "select SpreadRates_ID,SpreadRates_Type,SpreadRates_CustomerID, case when SpreadRates_Products='A' then 'All' else 'Specific' end as SpreadRates_Products,SpreadRates_ProductID,convert(varchar,SpreadRates_FromDate,106) as SpreadRates_FromDate,Convert(varchar,SpreadRates_ToDate,106) as SpreadRates_ToDate,case when SpreadRates_Basis='F' then 'Fixed per lot' else 'Percentage of daily price' end as SpreadRatesBasis,SpreadRates_Rate,Products_ShortName  from config_spreadrates left outer join Master_Products on SpreadRates_ProductID=Products_ID where SpreadRates_CustomerID=@CustomerGroupID";
            sqlSpreadRates.SelectParameters.Clear();
            sqlSpreadRates.SelectParameters.Add("CustomerGroupID", txtCustomer_hidden.Value);
        }
        else if (txtGroup.Text.Trim() != "" && txtGroup_hidden.Value != "")
        {
            sqlSpreadRates.SelectCommand = "select SpreadRates_ID,SpreadRates_Type,SpreadRates_CustomerID, case when SpreadRates_Products='A' then 'All' else 'Specific' end as SpreadRates_Products,SpreadRates_ProductID,convert(varchar,SpreadRates_FromDate,106) as SpreadRates_FromDate,Convert(varchar,SpreadRates_ToDate,106) as SpreadRates_ToDate,case when SpreadRates_Basis='F' then 'Fixed per lot' else 'Percentage of daily price' end as SpreadRatesBasis,SpreadRates_Rate,Products_ShortName  from config_spreadrates left outer join Master_Products on SpreadRates_ProductID=Products_ID where SpreadRates_CustomerID=@CustomerGroupID";
            sqlSpreadRates.SelectParameters.Clear();
            sqlSpreadRates.SelectParameters.Add("CustomerGroupID", txtGroup_hidden.Value);
        }
        if (strData == "s")
            gridSpreadRates.Settings.ShowFilterRow = true;
        if (strData == "All")
        {
            gridSpreadRates.FilterExpression = string.Empty;

        }
        gridSpreadRates.ClearSort();
        gridSpreadRates.DataBind();

    }
    protected void gridSpreadRates_CustomJSProperties(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewClientJSPropertiesEventArgs e)
    {

    }
    protected void gridSpreadRates_HtmlDataCellPrepared(object sender, ASPxGridViewTableDataCellEventArgs e)
    {
    }

    /// <summary>
    /// Every command is tested separately against the first '~'-separated token, and the match must
    /// be exact. Edit, SaveUpdate and Delete also read the second token as the rate id, so a call
    /// without "~id" makes strData[1] throw for them.
    /// </summary>
    protected void CbpAddSpreadRates_Callback(object sender, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        String[] strData = e.Parameter.Split('~');
        // The message for the client is cleared first. Add and Edit therefore return no message,
        // and an unknown command returns null.
        CbpAddSpreadRates.JSProperties["cpIsInsert"] = null;
        if (strData[0] == "Add")
        {
            // Add resets the form: all products with no product id, a zero rate written with eight
            // decimals, and today as the start date.
            rbProduct.SelectedValue = "A";
            txtproductid.Text = "";
            txtproductid_hidden.Value = "";
            txtrate.Text = "0.00000000";
            dtFromDate.Date = System.DateTime.Today;
        }
        if (strData[0] == "Save")
        {
            Boolean isSaveAllowed = false;
            // The first rbbrk option means a customer rate and any other option a group rate.
            // Saving is allowed only when the chosen kind has both its visible text and its hidden
            // id filled.
            if (rbbrk.SelectedIndex == 0)
            {
                if (txtCustomer.Text.Trim() != string.Empty && txtCustomer_hidden.Value.Trim() != string.Empty)
                {
                    isSaveAllowed = true;
                }
            }
            else
            {
                if (txtGroup.Text.Trim() != string.Empty && txtGroup_hidden.Value.Trim() != string.Empty)
                {
                    isSaveAllowed = true;
                }
            }
            if (isSaveAllowed == true)
            {
                // The four arrays run in parallel: index i in each describes the same procedure
                // parameter, so all eleven slots must be filled in step.
                String[] paramName = new String[11];
                String[] paramType = new String[11];
                String[] paramValue = new String[11];
                String[] paramSize = new String[11];
                Int32 lngReturnValue;
                paramName[0] = "CustomerGroupId";
                if (rbbrk.SelectedIndex == 0)
                {
                    paramValue[0] = txtCustomer_hidden.Value.Trim();
                }
                else
                {
                    paramValue[0] = txtGroup_hidden.Value.Trim();
                }
                paramType[0] = "V";
                paramSize[0] = "100";
                paramName[1] = "SegmentId";
                // The segment id comes from "usersegid", not from the "ExchangeSegmentID" that
                // Page_Load uses for the label.
                paramValue[1] = Session["usersegid"].ToString();
                paramType[1] = "V";
                paramSize[1] = "10";
                paramName[2] = "SpreadRateType";
                paramValue[2] = rbbrk.SelectedItem.Value.ToString();
                paramType[2] = "V";
                paramSize[2] = "5";
                paramName[3] = "ProductsType";
                paramValue[3] = rbProduct.SelectedItem.Value.ToString();
                paramType[3] = "V";
                paramSize[3] = "5";
                paramName[4] = "ProductId";
                // A rate for all products is stored with product id "0". A specific rate takes the
                // hidden id from the product box.
                if (rbProduct.SelectedItem.Value.ToString() == "A")
                {
                    paramValue[4] = "0";
                }
                else
                {
                    paramValue[4] = txtproductid_hidden.Value.Trim();
                }
                paramType[4] = "I";
                paramSize[4] = "";
                paramName[5] = "FromDate";
                // The editor text is split on '-' and its three parts are sent in reverse order,
                // so day-month-year text reaches the procedure as year-month-day. Text with fewer
                // than three parts throws here.
                paramValue[5] = (dtFromDate.Text.Split('-')[2]) + '-' + (dtFromDate.Text.Split('-')[1] + '-' + (dtFromDate.Text.Split('-')[0]));
                paramType[5] = "V";
                paramSize[5] = "50";
                paramName[6] = "SpreadBasis";
                paramValue[6] = ddlbrokeragetype.SelectedItem.Value.ToString();
                paramType[6] = "V";
                paramSize[6] = "5";
                paramName[7] = "SpreadRate";
                // Thousands separators are removed, so "1,250.5" is sent as "1250.5".
                paramValue[7] = txtrate.Text.Trim().Replace(",", "");
                paramType[7] = "V";
                paramSize[7] = "20";
                paramName[8] = "SpreadRateId";
                // An id of "0" together with "add" in AddEdit makes this call an insert.
                // SaveUpdate sends the real id with "edit" instead.
                paramValue[8] = "0";
                paramType[8] = "I";
                paramSize[8] = "";
                paramName[9] = "AddEdit";
                paramValue[9] = "add";
                paramType[9] = "V";
                paramSize[9] = "10";
                paramName[10] = "CreateUser";
                paramValue[10] = HttpContext.Current.Session["UserID"].ToString();
                paramType[10] = "I";
                paramSize[10] = "";
                // The procedure's return value picks the message: 2 means saved, 1 means the rate
                // already exists, and any other value is reported as a failure.
                lngReturnValue = BusinessLogicLayer.SQLProcedures.Execute_Return_StoreProcedure("Insert_SpreadRates", paramName, paramType, paramValue, paramSize);
                
                if (lngReturnValue == 2)
                {
                    CbpAddSpreadRates.JSProperties["cpIsInsert"] = "Successfully Saved";
                }
                else if (lngReturnValue == 1)
                {
                    CbpAddSpreadRates.JSProperties["cpIsInsert"] = "Already Exists";
                }
                else
                {
                    CbpAddSpreadRates.JSProperties["cpIsInsert"] = "Unable To Save!!!";
                }

            }
            else
            {
                // Reached when the radio selection and the filled-in box do not match, for example
                // a group rate with an empty group box.
                CbpAddSpreadRates.JSProperties["cpIsInsert"] = "Please Choose Customer or Group Properly";
            }
        }
        if (strData[0] == "Edit")
        {
            String[] paramName = new String[4];
            String[] paramType = new String[4];
            String[] paramValue = new String[4];
            String[] paramSize = new String[4];
            // Edit calls the same procedure with AddEdit "fetch" and reads rows back instead of a
            // return code. It passes no size array.
            DataSet dsRate;
            paramName[0] = "SpreadRateId";
            paramValue[0] = strData[1];
            paramType[0] = "I";
            paramSize[0] = "";
            paramName[1] = "Segmentname";
            paramValue[1] = strSegmentname;
            paramType[1] = "V";
            paramSize[1] = "20";
            paramName[2] = "Companyid";
            // Edit takes the company from "LastCompany", the same session key Page_Load reads.
            paramValue[2] = HttpContext.Current.Session["LastCompany"].ToString();
            paramType[2] = "V";
            paramSize[2] = "20";
            paramName[3] = "AddEdit";
            paramValue[3] = "fetch";
            paramType[3] = "V";
            paramSize[3] = "10";
            dsRate = BusinessLogicLayer.SQLProcedures.SelectProcedureArrDS("Insert_SpreadRates", paramName, paramType, paramValue);
            // If the dataset is null or its first table has no rows, the form keeps what it
            // already showed.
            if (dsRate != null)
            {
                if (dsRate.Tables[0].Rows.Count > 0)
                {
                    // "S" marks a product-specific rate and restores the product with its id. Any
                    // other value chooses "All" and leaves the product box empty.
                    if (Convert.ToString(dsRate.Tables[0].Rows[0]["SpreadRates_Products"]) == "S")
                    {
                        rbProduct.SelectedValue = "S";
                        txtproductid.Text = Convert.ToString(dsRate.Tables[0].Rows[0]["ProductsName"]);
                        txtproductid_hidden.Value = Convert.ToString(dsRate.Tables[0].Rows[0]["SpreadRates_ProductID"]);
                    }
                    else
                    {
                        rbProduct.SelectedValue = "A";
                        txtproductid.Text = "";
                        txtproductid_hidden.Value = "";
                    }
                    // The raw stored codes are put back into the basis list and the rate box, not
                    // the display text the grid query produces.
                    ddlbrokeragetype.Value = Convert.ToString(dsRate.Tables[0].Rows[0]["SpreadRates_Basis"]);
                    txtrate.Text = Convert.ToString(dsRate.Tables[0].Rows[0]["SpreadRates_Rate"]);
                    // The stored date goes through a string and Convert.ToDateTime, which parses
                    // it with the current culture.
                    dtFromDate.Date = Convert.ToDateTime(Convert.ToString(dsRate.Tables[0].Rows[0]["SpreadRates_FromDate"]));
                }
            }
        }
        // Takes the same steps as Save, but sends the id from the callback and "edit" so the
        // procedure updates the existing rate.
        if (strData[0] == "SaveUpdate")
        {
            Boolean isSaveAllowed = false;
            // The same customer-or-group check as Save guards the update.
            if (rbbrk.SelectedIndex == 0)
            {
                if (txtCustomer.Text.Trim() != string.Empty && txtCustomer_hidden.Value.Trim() != string.Empty)
                {
                    isSaveAllowed = true;
                }
            }
            else
            {
                if (txtGroup.Text.Trim() != string.Empty && txtGroup_hidden.Value.Trim() != string.Empty)
                {
                    isSaveAllowed = true;
                }
            }
            if (isSaveAllowed == true)
            {
                String[] paramName = new String[11];
                String[] paramType = new String[11];
                String[] paramValue = new String[11];
                String[] paramSize = new String[11];
                Int32 lngReturnValue;
                paramName[0] = "CustomerGroupId";
                if (rbbrk.SelectedIndex == 0)
                {
                    paramValue[0] = txtCustomer_hidden.Value.Trim();
                }
                else
                {
                    paramValue[0] = txtGroup_hidden.Value.Trim();
                }
                paramType[0] = "V";
                paramSize[0] = "100";
                paramName[1] = "SegmentId";
                paramValue[1] = Session["usersegid"].ToString();
                paramType[1] = "V";
                paramSize[1] = "10";
                paramName[2] = "SpreadRateType";
                paramValue[2] = rbbrk.SelectedItem.Value.ToString();
                paramType[2] = "V";
                paramSize[2] = "5";
                paramName[3] = "ProductsType";
                paramValue[3] = rbProduct.SelectedItem.Value.ToString();
                paramType[3] = "V";
                paramSize[3] = "5";
                paramName[4] = "ProductId";
                if (rbProduct.SelectedItem.Value.ToString() == "A")
                {
                    paramValue[4] = "0";
                }
                else
                {
                    paramValue[4] = txtproductid_hidden.Value.Trim();
                }
                paramType[4] = "I";
                paramSize[4] = "";
                paramName[5] = "FromDate";
                paramValue[5] = (dtFromDate.Text.Split('-')[2]) + '-' + (dtFromDate.Text.Split('-')[1] + '-' + (dtFromDate.Text.Split('-')[0]));
                paramType[5] = "V";
                paramSize[5] = "50";
                paramName[6] = "SpreadBasis";
                paramValue[6] = ddlbrokeragetype.SelectedItem.Value.ToString();
                paramType[6] = "V";
                paramSize[6] = "5";
                paramName[7] = "SpreadRate";
                // Commas are stripped as on insert, so "1,250.5" is sent as "1250.5".
                paramValue[7] = txtrate.Text.Trim().Replace(",", "");
                paramType[7] = "V";
                paramSize[7] = "20";
                paramName[8] = "SpreadRateId";
                // The id comes straight from the callback text. It must be present, because
                // strData[1] is read here.
                paramValue[8] = strData[1];
                paramType[8] = "I";
                paramSize[8] = "";
                paramName[9] = "AddEdit";
                paramValue[9] = "edit";
                paramType[9] = "V";
                paramSize[9] = "10";
                paramName[10] = "CreateUser";
                paramValue[10] = HttpContext.Current.Session["UserID"].ToString();
                paramType[10] = "I";
                paramSize[10] = "";
                // The return codes are read the same way as for an insert: 2 saved, 1 exists,
                // anything else a failure.
                lngReturnValue = BusinessLogicLayer.SQLProcedures.Execute_Return_StoreProcedure("Insert_SpreadRates", paramName, paramType, paramValue, paramSize);
                if (lngReturnValue == 2)
                {
                    CbpAddSpreadRates.JSProperties["cpIsInsert"] = "Successfully Saved";
                }
                else if (lngReturnValue == 1)
                {
                    CbpAddSpreadRates.JSProperties["cpIsInsert"] = "Already Exists";
                }
                else
                {
                    CbpAddSpreadRates.JSProperties["cpIsInsert"] = "Unable To Save!!!";
                }

            }
            else
            {
                CbpAddSpreadRates.JSProperties["cpIsInsert"] = "Please Choose Customer or Group Properly";
            }

        }
        if (strData[0] == "Delete")
        {
            Int32 lngReturnValue = 0;
            Int32 spreadRateId;
            // Only an id that parses as an integer reaches the delete, so the condition text holds
            // nothing but digits and a sign. Text that does not parse leaves the count at 0 and
            // reports failure.
            if (Int32.TryParse(strData[1], out spreadRateId))
            {
                lngReturnValue = oDBEngine.DeleteValue("config_spreadrates", "SpreadRates_ID=" + spreadRateId);
            }
            // Any positive return from DeleteValue is reported as a successful delete; zero,
            // including when no row matched, is reported as a failure.
            if (lngReturnValue > 0)
            {
                CbpAddSpreadRates.JSProperties["cpIsInsert"] = "Successfully Deleted";
            }
            else
            {
                CbpAddSpreadRates.JSProperties["cpIsInsert"] = "Unable To Delete!!!";
            }

        }

    }

}
