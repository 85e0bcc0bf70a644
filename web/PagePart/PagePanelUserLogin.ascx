<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelUserLogin" %>
<form id="frm_Login" runat="server">
<h2><%= lan.T_login %></h2>
<p><%= lan.T_username %>: <asp:TextBox ID="txt_UserName" runat="server" /></p>
<p><%= lan.T_password %>: <asp:TextBox ID="txt_Password" runat="server" TextMode="Password" /></p>
<p><%= lan.T_scode %>: <asp:TextBox ID="txt_CheckCode" runat="server" MaxLength="4" Columns="4" /> <img src="CheckCode.ashx?name=login" alt="" /></p>
<p><%= lan.T_auto_login %>:
  <asp:RadioButtonList ID="rbtnl_CookiesDay" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="1" Selected="True" /><asp:ListItem Value="30" /><asp:ListItem Value="365" />
  </asp:RadioButtonList></p>
<p><asp:Button ID="btn_Login" runat="server" OnClick="btn_Login_Click" /></p>
</form>
