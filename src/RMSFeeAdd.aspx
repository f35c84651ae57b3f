<%@ Page Language="C#" AutoEventWireup="true" CodeFile="RMSFeeAdd.aspx.cs" Inherits="management_RMSFeeAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>RMS Fee</title>
<script type="text/javascript" src="js/common.js"></script>
<script type="text/javascript">
var accounts = {};
function Valueseg(seg) { if (seg == '3') document.getElementById('trGroup').style.display = 'none'; }
function AccountChanged(kind, combo) { accounts[kind] = combo.GetValue(); CallServer(kind + '~' + combo.GetValue(), ''); }
// AccRel~Y / AccUnRel~Y: the account has sub-ledgers, so its sub-account list is shown and refilled.
function ReceiveServerData(rValue, context) {
    var a = rValue.split('~'), sub = a[0] == 'AccRel' ? ddlrsubacc : a[0] == 'AccUnRel' ? ddlunrsubacc : null;
    if (a[0] == 'Segment' && a[1] == 'N') alert('The company has no segment.');
    if (!sub) return;
    document.getElementById('span_' + sub.id).style.display = a[1] == 'Y' ? '' : 'none';
    if (a[1] == 'Y') sub.PerformCallback(accounts[a[0]]);
}
function textValidation() {
    if (document.getElementById('txtAmount').value == '' || document.getElementById('Dateedit').value == '') { alert('Please enter the amount and the date.'); return false; }
    return true;
}
</script>
</head>
<body>
<form id="form1" runat="server">
<asp:SqlDataSource ID="AccessDataSourceaccount" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" />
<asp:SqlDataSource ID="AccessDataSourceSubAcc" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
 SelectCommand="select SubAccount_Name, SubAccount_Code from Master_SubAccount where SubAccount_MainAcReferenceID=@MainAccount">
 <SelectParameters><asp:Parameter Name="MainAccount" /></SelectParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="CompanyDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
 SelectCommand="select cmp_Name, cmp_internalId from tbl_master_company" />
<asp:SqlDataSource ID="SegmentDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
 SelectCommand="select seg_name, exch_internalId from tbl_master_companyExchange inner join tbl_master_segment on seg_id=exch_segId where exch_compId=@Company">
 <SelectParameters><asp:SessionParameter Name="Company" SessionField="LastCompany" /></SelectParameters>
</asp:SqlDataSource>
<asp:HiddenField ID="hdType" runat="server" />
<table>
<tr><td>Company</td><td><dx:ASPxComboBox ID="ddlcmpname" runat="server" DataSourceID="CompanyDataSource" TextField="cmp_Name" ValueField="cmp_internalId"
 ClientSideEvents-SelectedIndexChanged="function(s,e){CallServer('Segment~'+s.GetValue(),'');}" /></td></tr>
<tr><td>Segment</td><td><dx:ASPxComboBox ID="ddlsegment" runat="server" DataSourceID="SegmentDataSource" TextField="seg_name" ValueField="exch_internalId" /></td></tr>
<tr><td>Date From</td><td><dx:ASPxDateEdit ID="Dateedit" runat="server" /></td></tr>
<tr><td>Amount</td><td><asp:TextBox ID="txtAmount" runat="server" /></td></tr>
<tr><td>Slab</td><td><asp:TextBox ID="txtSlab" runat="server" /></td></tr>
<tr><td>Edu. Cess Rate</td><td><asp:TextBox ID="txtedurate" runat="server" /></td></tr>
<tr><td>Service Tax</td><td><asp:DropDownList ID="ddltaxapp" runat="server"><asp:ListItem Value="Y">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>Applicable For</td><td><asp:DropDownList ID="cmbcharge" runat="server"><asp:ListItem Value="C">Clients</asp:ListItem><asp:ListItem Value="G">Charge Group</asp:ListItem></asp:DropDownList></td></tr>
<tr id="trGroup"><td><asp:Label ID="lbl6" runat="server" Text="Charge Group" /></td><td><asp:TextBox ID="txtGroup" runat="server" autocomplete="off" />
 <asp:TextBox ID="txtGroup_hidden" runat="server" style="display:none" /></td></tr>
<tr><td>Realised Account</td><td><dx:ASPxComboBox ID="ddlrmainacc" runat="server" AppendDataBoundItems="true" DataSourceID="AccessDataSourceaccount" TextField="MainAccount_Name" ValueField="MainAccount_AccountCode"
 ClientSideEvents-SelectedIndexChanged="function(s,e){AccountChanged('AccRel',s);}" />
 <span id="span_ddlrsubacc" style="display:none"><dx:ASPxComboBox ID="ddlrsubacc" runat="server" DataSourceID="AccessDataSourceSubAcc" TextField="SubAccount_Name" ValueField="SubAccount_Code" OnCallback="ddlrsubacc_Callback" /></span></td></tr>
<tr><td>Unrealised Account</td><td><dx:ASPxComboBox ID="ddlunracc" runat="server" DataSourceID="AccessDataSourceaccount" TextField="MainAccount_Name" ValueField="MainAccount_AccountCode"
 ClientSideEvents-SelectedIndexChanged="function(s,e){AccountChanged('AccUnRel',s);}" />
 <span id="span_ddlunrsubacc" style="display:none"><dx:ASPxComboBox ID="ddlunrsubacc" runat="server" DataSourceID="AccessDataSourceSubAcc" TextField="SubAccount_Name" ValueField="SubAccount_Code" OnCallback="ddlunrsubacc_Callback" /></span></td></tr>
</table>
<asp:Button ID="Button1" runat="server" Text="Save" OnClick="Button1_Click" />
</form>
</body>
</html>
