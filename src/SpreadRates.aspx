<%@ Page Language="C#" AutoEventWireup="true" CodeFile="SpreadRates.aspx.cs" Inherits="management_Config_SpreadRates" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>Spread Rates</title>
<script type="text/javascript" src="js/common.js"></script>
<script type="text/javascript">
var command = '', editId = '';
function SetValueforAList(segment, company, branch) { document.getElementById('lblSegment').innerHTML = segment; }
function Page_Load() { var all = document.getElementById('rbProduct_0'); if (all) document.getElementById('txtproductid').disabled = all.checked; }
function Panel(arg) { command = arg; CbpAddSpreadRates.PerformCallback(arg); }
function EditRow(id) { editId = id; Panel('Edit~' + id); }
function DeleteRow(id) { if (confirm('Delete this rate?')) Panel('Delete~' + id); }
function Save() { Panel(editId ? 'SaveUpdate~' + editId : 'Save'); }
function PanelEndCallback(s, e) {
    Page_Load();
    if (command == 'Add' || command.indexOf('Edit') == 0) { popup.Show(); return; }
    if (s.cpIsInsert) alert(s.cpIsInsert);
    if (s.cpIsInsert == 'Successfully Saved' || s.cpIsInsert == 'Successfully Deleted') gridSpreadRates.PerformCallback('');
}
</script>
</head>
<body>
<form id="form1" runat="server">
Segment: <span id="lblSegment"></span>
<dx:ASPxRoundPanel ID="rpChoice" runat="server" HeaderText="Customer or Group">
 Customer <asp:TextBox ID="txtCustomer" runat="server" autocomplete="off" onkeyup="CallAjax(this,'Customer',event)" /><asp:HiddenField ID="txtCustomer_hidden" runat="server" />
 Group <asp:TextBox ID="txtGroup" runat="server" autocomplete="off" onkeyup="CallAjax(this,'Group',event)" /><asp:HiddenField ID="txtGroup_hidden" runat="server" />
 <a href="javascript:gridSpreadRates.PerformCallback('')">Show</a>
</dx:ASPxRoundPanel>
<a href="javascript:editId='';Panel('Add')">Add</a> | <a href="javascript:gridSpreadRates.PerformCallback('s')">Show Filter</a> |
<a href="javascript:gridSpreadRates.PerformCallback('All')">All Records</a> |
<asp:DropDownList ID="cmbExport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbExport_SelectedIndexChanged">
 <asp:ListItem Value="0">Export to</asp:ListItem><asp:ListItem Value="1">PDF</asp:ListItem><asp:ListItem Value="2">XLS</asp:ListItem>
 <asp:ListItem Value="3">RTF</asp:ListItem><asp:ListItem Value="4">CSV</asp:ListItem>
</asp:DropDownList>
<asp:SqlDataSource ID="sqlSpreadRates" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" SelectCommand="select * from config_spreadrates where 1=0" />
<dx:ASPxGridView ID="gridSpreadRates" runat="server" ClientInstanceName="gridSpreadRates" DataSourceID="sqlSpreadRates" KeyFieldName="SpreadRates_ID"
 OnCustomCallback="gridSpreadRates_CustomCallback" OnCustomJSProperties="gridSpreadRates_CustomJSProperties" OnHtmlDataCellPrepared="gridSpreadRates_HtmlDataCellPrepared">
 <Columns>
  <dx:GridViewDataTextColumn FieldName="SpreadRates_Products" Caption="Products" />
  <dx:GridViewDataTextColumn FieldName="Products_ShortName" Caption="Product" />
  <dx:GridViewDataTextColumn FieldName="SpreadRates_FromDate" Caption="From Date" />
  <dx:GridViewDataTextColumn FieldName="SpreadRates_ToDate" Caption="To Date" />
  <dx:GridViewDataTextColumn FieldName="SpreadRatesBasis" Caption="Basis" />
  <dx:GridViewDataTextColumn FieldName="SpreadRates_Rate" Caption="Rate" />
  <dx:GridViewDataTextColumn Caption="Actions"><DataItemTemplate>
   <a href="javascript:EditRow('<%# Eval("SpreadRates_ID") %>')">Edit</a> <a href="javascript:DeleteRow('<%# Eval("SpreadRates_ID") %>')">Delete</a>
  </DataItemTemplate></dx:GridViewDataTextColumn>
 </Columns>
</dx:ASPxGridView>
<dx:ASPxGridViewExporter ID="exporter" runat="server" GridViewID="gridSpreadRates" />
<dx:ASPxCallbackPanel ID="CbpAddSpreadRates" runat="server" ClientInstanceName="CbpAddSpreadRates" OnCallback="CbpAddSpreadRates_Callback" ClientSideEvents-EndCallback="PanelEndCallback">
 <dx:ASPxPopupControl ID="popup" runat="server" ClientInstanceName="popup" HeaderText="Spread Rate">
  <asp:RadioButtonList ID="rbbrk" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="C" Selected="True">Customer</asp:ListItem><asp:ListItem Value="G">Group</asp:ListItem></asp:RadioButtonList>
  <asp:RadioButtonList ID="rbProduct" runat="server" RepeatDirection="Horizontal" onclick="Page_Load()"><asp:ListItem Value="A" Selected="True">All Products</asp:ListItem><asp:ListItem Value="S">Specific</asp:ListItem></asp:RadioButtonList>
  Product <asp:TextBox ID="txtproductid" runat="server" autocomplete="off" onkeyup="CallAjax(this,'Product',event)" /><asp:HiddenField ID="txtproductid_hidden" runat="server" /><br />
  From Date <dx:ASPxDateEdit ID="dtFromDate" runat="server" EditFormatString="dd-MM-yyyy" />
  Basis <dx:ASPxComboBox ID="ddlbrokeragetype" runat="server"><asp:ListItem Value="F">Fixed per lot</asp:ListItem><asp:ListItem Value="P">Percentage of daily price</asp:ListItem></dx:ASPxComboBox>
  Rate <asp:TextBox ID="txtrate" runat="server" /><br />
  <a href="javascript:Save()">Save</a> <a href="javascript:popup.Hide()">Cancel</a>
 </dx:ASPxPopupControl>
</dx:ASPxCallbackPanel>
</form>
</body>
</html>
