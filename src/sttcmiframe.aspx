<%@ Page Language="C#" AutoEventWireup="true" CodeFile="sttcmiframe.aspx.cs" Inherits="management_Sttcmiframe" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>STT Import</title>
<script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<table>
<tr><td>STT file</td><td><asp:FileUpload ID="OFDSelectFile" runat="server" /></td></tr>
<tr><td>Format</td><td><asp:RadioButton ID="rdBtnmencodecsv" runat="server" GroupName="Format" Text="CSV" Checked="true" /></td></tr>
<tr><td></td><td><asp:Button ID="BtnSave" runat="server" Text="Import" OnClick="BtnSave_Click" /></td></tr>
<tr id="trYesNo" runat="server"><td colspan="2"><asp:Label ID="lblYesNo" runat="server" />
 <asp:Button ID="btnYes" runat="server" Text="Yes" OnClick="btnYes_Click" /> <asp:Button ID="btnNo" runat="server" Text="No" OnClick="btnNo_Click" /></td></tr>
</table>
<asp:Label ID="importstatus" runat="server" />
</form>
</body>
</html>
