/*
 * Imports an uploaded CSV file through the SP_INSUP_STTCMCSV procedure, asking for confirmation
 * when data for the file's date already exists. BtnSave_Click saves the upload, writes a filtered
 * copy of it and queries by date. It then either inserts or shows a Yes/No prompt. The two file
 * paths live in ViewState and the date in Session["TmpDate"], so btnYes_Click and btnNo_Click,
 * which run on a later postback, can finish or drop the import. filedel deletes both files once
 * the flow ends.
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

public partial class management_Sttcmiframe : System.Web.UI.Page
{

    /// <summary>
    /// Collects the lines of the filtered copy; a new page instance per request starts it empty.
    /// </summary>
    System.Text.StringBuilder sb =new System.Text.StringBuilder();

    /// <summary>
    /// Parallel parameter name, type and value slots for SQLProcedures; each call here fills only
    /// the first six.
    /// </summary>
    public string[] InputName = new string[20];
    public string[] InputType = new string[20];
    public string[] InputValue = new string[20];

    string[] arr;
    string path;


    DBEngine oDBEngine = new DBEngine(string.Empty);
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string PageUrl = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(PageUrl);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
        }
        Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");

        if (!IsPostBack)
        {
            lblYesNo.Text = "";
            trYesNo.Style["display"] = "none";
        }

    }
   
    /// <summary>
    /// Callers clear the slots before refilling them so one call's values do not carry into the
    /// next.
    /// </summary>
    public void ClearArray()
    {
        Array.Clear(InputName, 0, InputName.Length - 1);
        Array.Clear(InputType, 0, InputType.Length - 1);
        Array.Clear(InputValue, 0, InputValue.Length - 1);
    }
    protected void BtnSave_Click(object sender, EventArgs e)
    {
        try
        {
            string FilePath = System.IO.Path.GetFullPath(OFDSelectFile.PostedFile.FileName);

            string sFile = System.IO.Path.GetFileName(OFDSelectFile.PostedFile.FileName);
            // A new GUID name keeps uploads from overwriting each other.
            string sStoredFile = Guid.NewGuid().ToString("N") + ".csv";
            this.ViewState["UploadPath"] = Server.MapPath(ConfigurationManager.AppSettings["SaveCSV"].ToString() + sStoredFile);
            OFDSelectFile.PostedFile.SaveAs(this.ViewState["UploadPath"].ToString());

            System.IO.FileInfo uploadedFile = new System.IO.FileInfo(this.ViewState["UploadPath"].ToString());
            // The filtered copy goes to the SaveCSVsql folder, and this same path is later sent to
            // the procedure as FilePath.
            path = System.IO.Path.Combine(ConfigurationManager.AppSettings["SaveCSVsql"], sStoredFile);
            this.ViewState["path"] = path;

            // When this option is not checked, the upload is only saved and nothing else runs.
            if (rdBtnmencodecsv.Checked)
            {
                string line;
                using (System.IO.StreamReader file = new System.IO.StreamReader(uploadedFile.ToString()))
                {
                    while ((line = file.ReadLine()) != null)
                    {
                        arr = line.Split(new string[] { "," }, StringSplitOptions.None);

                        // A line whose first field is "20" gets 18 empty fields added, so "20,a"
                        // becomes "20,a" plus eighteen commas. Lines starting with "10" are
                        // dropped, and all other lines are copied unchanged.
                        if (arr[0] == "20")
                        {
                            line = line + ",,,,,,,,,,,,,,,,,,";
                            sb.Append(line + '\n');
                        }
                        else if (arr[0] != "10")
                        {
                            sb.Append(line + '\n');
                        }



                    }
                }
                System.IO.StreamWriter sw = new System.IO.StreamWriter(path);
                sw.Write(sb);
                sw.Close();
                // Without a user in session the filtered file is written, but no database call is
                // made.
                if (Session["userid"] != null)
                {
                    ClearArray();
                    InputName[0] = "Module"; InputName[1] = "Date"; InputName[2] = "ModifyUser"; InputName[3] = "ExcSegmt"; InputName[4] = "Companyid"; InputName[5] = "FilePath";


                    InputType[0] = "V"; InputType[1] = "D"; InputType[2] = "I"; InputType[3] = "I"; InputType[4] = "C"; InputType[5] = "V";

                    // arr still holds the fields of the last line read, so the date comes from the
                    // second field of the file's final line. An empty file leaves arr null, and
                    // the exception ends in the catch below.
                    InputValue[0] = "Select_Stt_ByDate"; InputValue[1] = Convert.ToDateTime(arr[1]).ToString(); InputValue[2] = Session["userid"].ToString(); InputValue[3] = HttpContext.Current.Session["usersegid"].ToString().Trim(); InputValue[4] = HttpContext.Current.Session["LastCompany"].ToString().Trim(); InputValue[5] = path.Trim();
                    // Kept in session because btnYes_Click runs on a later request and needs the
                    // same date.
                    Session["TmpDate"] = Convert.ToDateTime(arr[1]).ToString();
                    DataTable susDT = SQLProcedures.SelectProcedureArr("SP_INSUP_STTCMCSV", InputName, InputType, InputValue);

                    // Any returned row means data for this date already exists, so the import
                    // waits for the Yes/No prompt instead of inserting.
                    if (susDT.Rows.Count > 0)
                    {
                        lblYesNo.Text = "";
                        trYesNo.Style["display"] = "";                      
                        lblYesNo.Text = "STT For Date Already Exists ! Import Again?";
                    }
                    else
                    {
                        ClearArray();

                        InputName[0] = "Module"; InputName[1] = "Date"; InputName[2] = "ModifyUser"; InputName[3] = "ExcSegmt"; InputName[4] = "Companyid"; InputName[5] = "FilePath";


                        InputType[0] = "V"; InputType[1] = "D"; InputType[2] = "I"; InputType[3] = "I"; InputType[4] = "C"; InputType[5] = "V";

                        InputValue[0] = "InsertSTTCMDataCSV"; InputValue[1] = Convert.ToDateTime(arr[1]).ToString(); InputValue[2] = Session["userid"].ToString(); InputValue[3] = HttpContext.Current.Session["usersegid"].ToString().Trim(); InputValue[4] = HttpContext.Current.Session["LastCompany"].ToString().Trim(); InputValue[5] = path.Trim();

                        SQLProcedures.SelectProcedureArr("SP_INSUP_STTCMCSV", InputName, InputType, InputValue);
                        importstatus.Text = "File " + sFile + "Successfully Uploaded<br>";
                        filedel();

                    }
                }
            }

        }

        catch (Exception ex)
        {
            // Any failure in saving, reading, parsing the date or the procedure calls is shown
            // here.
            importstatus.Text = ex.Message + "<br>";
            importstatus.Text += "Error importing. Please try again";
        }
    }

    protected void btnYes_Click(object sender, EventArgs e)
    {

         // Deletes the stored rows for the saved date, then imports the filtered file from
         // ViewState with the same date.
         ClearArray();

                    InputName[0] = "Module"; InputName[1] = "Date"; InputName[2] = "ModifyUser"; InputName[3] = "ExcSegmt"; InputName[4] = "Companyid"; InputName[5] = "FilePath";


                    InputType[0] = "V"; InputType[1] = "D"; InputType[2] = "I"; InputType[3] = "I"; InputType[4] = "C"; InputType[5] = "V";

                    InputValue[0] = "Delete_Stt_ByDate"; InputValue[1] = Session["TmpDate"].ToString(); InputValue[2] = Session["userid"].ToString(); InputValue[3] = HttpContext.Current.Session["usersegid"].ToString().Trim(); InputValue[4] = HttpContext.Current.Session["LastCompany"].ToString().Trim(); InputValue[5] = "";
                    SQLProcedures.SelectProcedureArr("SP_INSUP_STTCMCSV", InputName, InputType, InputValue);

                    // No clear is needed here because the second call overwrites the same six
                    // slots.
                    InputName[0] = "Module"; InputName[1] = "Date"; InputName[2] = "ModifyUser"; InputName[3] = "ExcSegmt"; InputName[4] = "Companyid"; InputName[5] = "FilePath";


                    InputType[0] = "V"; InputType[1] = "D"; InputType[2] = "I"; InputType[3] = "I"; InputType[4] = "C"; InputType[5] = "V";

                    InputValue[0] = "InsertSTTCMDataCSV"; InputValue[1] = Session["TmpDate"].ToString(); InputValue[2] = Session["userid"].ToString(); InputValue[3] = HttpContext.Current.Session["usersegid"].ToString().Trim(); InputValue[4] = HttpContext.Current.Session["LastCompany"].ToString().Trim(); InputValue[5] = this.ViewState["path"].ToString();
                    SQLProcedures.SelectProcedureArr("SP_INSUP_STTCMCSV", InputName, InputType, InputValue);
                    Session.Remove("TmpDate");
        lblYesNo.Text = "";
        trYesNo.Style["display"] = "none"; 
        importstatus.Text = "File Successfully Uploaded<br>";
        filedel();
    }
    protected void btnNo_Click(object sender, EventArgs e)
    {
       importstatus.Text = "";
       lblYesNo.Text = ""; 
       // Declining the import removes both files without any database call.
       filedel();
       trYesNo.Style["display"] = "none"; 
    }

    private void filedel()
    {
        // Both paths come from ViewState, so this needs a request that follows BtnSave_Click's
        // save; each file is deleted only if it still exists.
        if (System.IO.File.Exists(this.ViewState["UploadPath"].ToString()) == true)
        {
            System.IO.File.Delete(this.ViewState["UploadPath"].ToString());
        }

        if (System.IO.File.Exists(this.ViewState["path"].ToString()) == true)
        {
            System.IO.File.Delete(this.ViewState["path"].ToString());
        }
    }


}
