<%@ Page Language="C#" AutoEventWireup="true" CodeFile="IFS.aspx.cs" Inherits="management_Master_IFS" %>
<!DOCTYPE html>
<html>
<head runat="server">
 <title>IFS</title>
 <script type="text/javascript" src="js/common.js"></script>
 <script type="text/javascript">
  function DeleteRow(id) { if (confirm('Delete this fund?')) IFSGrid.PerformCallback('Delete~' + id); }
  function ClientInfo() { IFSGrid.PerformCallback('ClientInfo~' + document.getElementById('txtClientCode').value); }
  function GridEndCallback(s, e) {
   if (s.cpIsSpData == 'Export') document.getElementById('btnExcelExport').click();
   else if (s.cpIsSpData == 'NoData') alert('No client information found.');
   height();
  }
 </script>
</head>
<body>
 <form id="form1" runat="server">
  <a href="javascript:IFSGrid.PerformCallback('ssss')">Show Filter</a> |
  <a href="javascript:IFSGrid.PerformCallback('All')">All Records</a> |
  <asp:Button ID="btnAdd" runat="server" Text="Add New" OnClick="addnew" />
  <asp:DropDownList ID="cmbExport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbExport_SelectedIndexChanged">
   <asp:ListItem Value="0">Export to</asp:ListItem>
   <asp:ListItem Value="1">PDF</asp:ListItem>
   <asp:ListItem Value="2">XLS</asp:ListItem>
   <asp:ListItem Value="3">RTF</asp:ListItem>
   <asp:ListItem Value="4">CSV</asp:ListItem>
  </asp:DropDownList>
  | Client UCC <input type="text" id="txtClientCode" /> <a href="javascript:ClientInfo()">Client Information</a>
  <asp:Button ID="btnExcelExport" runat="server" Text="Excel" OnClick="btnExcelExport_Click" style="display:none" />
  <asp:SqlDataSource ID="CurrencyDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
   SelectCommand="select Currency_ID, Currency_Name from master_currency" />
  <dx:ASPxGridView ID="IFSGrid" runat="server" ClientInstanceName="IFSGrid" DataSourceID="IFSDataSource" KeyFieldName="Id"
   OnCustomCallback="IFSGrid_CustomCallback" OnCustomJSProperties="IFSGrid_CustomJSProperties"
   OnHtmlRowCreated="IFSGrid_HtmlRowCreated" ClientSideEvents-EndCallback="GridEndCallback">
   <Columns>
    <dx:GridViewDataTextColumn FieldName="Name" />
    <dx:GridViewDataTextColumn FieldName="Code" />
    <dx:GridViewDataTextColumn FieldName="DOInc" Caption="Date of Inc." />
    <dx:GridViewDataTextColumn FieldName="Face_Value" Caption="Face Value" />
    <dx:GridViewDataTextColumn FieldName="Currency" />
    <dx:GridViewDataTextColumn FieldName="Units_Issued" Caption="Units Issued" />
    <dx:GridViewDataTextColumn FieldName="Fund_Invested" Caption="Fund Invested" />
    <dx:GridViewDataTextColumn FieldName="Fund_Value" Caption="Fund Value" />
    <dx:GridViewDataTextColumn FieldName="Current_NAV" Caption="Current NAV" />
    <dx:GridViewDataTextColumn Caption="Delete">
     <DataItemTemplate><a href="javascript:DeleteRow('<%# Eval("Id") %>')">Delete</a></DataItemTemplate>
    </dx:GridViewDataTextColumn>
   </Columns>
   <Templates>
    <EditForm>
     <dx:ASPxPageControl ID="ASPxPageControl1" runat="server">
      <dx:TabPage Name="General" Text="General" runat="server">
       Name <asp:TextBox ID="txtName" runat="server" Text='<%# Bind("IFS_Name") %>' />
       Code <asp:TextBox ID="txtCode" runat="server" Text='<%# Bind("IFS_Code") %>' />
       Date of Inc. (dd-mm-yyyy) <asp:TextBox ID="txtDOInc" runat="server" Text='<%# Bind("IFS_DOInc") %>' />
       Face Value <asp:TextBox ID="txtFaceValue" runat="server" Text='<%# Bind("IFS_FaceValue") %>' />
       Currency <asp:DropDownList ID="ddlCurrency" runat="server" DataSourceID="CurrencyDataSource"
        DataTextField="Currency_Name" DataValueField="Currency_ID" SelectedValue='<%# Bind("IFS_Currency") %>' />
       Units Issued <asp:TextBox ID="txtUnits" runat="server" Text='<%# Bind("IFS_Units") %>' />
       Fund Invested <asp:TextBox ID="txtFundInvested" runat="server" Text='<%# Bind("IFS_FundInvested") %>' />
      </dx:TabPage>
      <dx:TabPage Name="IFS" Text="IFS" runat="server">
       Fund Value <asp:TextBox ID="txtCurrentValue" runat="server" Text='<%# Bind("IFS_CurrentValue") %>' />
       Current NAV <asp:TextBox ID="txtNAV" runat="server" Text='<%# Bind("IFS_NAV") %>' />
      </dx:TabPage>
     </dx:ASPxPageControl>
     <a href="javascript:IFSGrid.UpdateEdit()">Save</a> <a href="javascript:IFSGrid.CancelEdit()">Cancel</a>
    </EditForm>
   </Templates>
  </dx:ASPxGridView>
  <asp:SqlDataSource ID="IFSDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
   InsertCommand="PRC_IFSINSERTUPDATEFETCHDELETE" InsertCommandType="StoredProcedure">
   <InsertParameters>
    <asp:Parameter Name="Action" DefaultValue="InsertIFS" />
    <asp:SessionParameter Name="USERID" SessionField="userid" />
   </InsertParameters>
  </asp:SqlDataSource>
  <dx:ASPxGridViewExporter ID="exporter" runat="server" GridViewID="IFSGrid" />
 </form>
</body>
</html>
