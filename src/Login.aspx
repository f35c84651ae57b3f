<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Login.aspx.cs" Inherits="Login" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Back Office - Sign in</title></head>
<body>
    <form id="form1" runat="server">
        <h3>Back Office</h3>
        <table>
            <tr><td>Login Id</td><td><asp:TextBox ID="txtUserName" runat="server" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnLogin" runat="server" Text="Sign in" OnClick="btnLogin_Click" /></td></tr>
        </table>
        <asp:Label ID="lblMessage" runat="server" ForeColor="Red" />
        <p>Pages: <a href="IFS.aspx">IFS</a> | <a href="RMSFeeAdd.aspx?id=ADD">RMS fee</a> |
            <a href="SpreadRates.aspx">Spread rates</a> | <a href="sttcmiframe.aspx">STT import</a></p>
    </form>
</body>
</html>
