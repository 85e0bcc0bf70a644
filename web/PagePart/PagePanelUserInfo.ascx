<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelUserInfo" %>
<h2><%= lan.T_edit_profile %>: <asp:Literal ID="ltl_UserName" runat="server" /></h2>
<p><%= lan.T_password %>: <asp:TextBox ID="txt_Password" runat="server" TextMode="Password" /> <%= lan.T_edit_password_req %></p>
<p><%= lan.T_new_password %>: <asp:TextBox ID="txt_NewPassword" runat="server" TextMode="Password" /></p>
<p><%= lan.T_new_password %>: <asp:TextBox ID="txt_ReNewPassword" runat="server" TextMode="Password" /></p>
<p><%= lan.T_email %>: <asp:TextBox ID="txt_Email" runat="server" /> <asp:CheckBox ID="chk_HideEmail" runat="server" /> <%= lan.T_email_hide %></p>
<p><%= lan.T_homepage %>: <asp:TextBox ID="txt_HomePage" runat="server" /></p>
<p><%= lan.T_user_group %>: <asp:DropDownList ID="ddl_GroupID" runat="server">
    <asp:ListItem Value="1" Text="管理员" /><asp:ListItem Value="2" Text="用户" />
  </asp:DropDownList></p>
<p><%= lan.T_gender %>: <asp:RadioButtonList ID="rbtnl_Gender" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></p>
<p><%= lan.T_scode %>: <asp:TextBox ID="txt_CheckCode" runat="server" MaxLength="4" Columns="4" /> <img src="CheckCode.ashx?name=ue" alt="" /></p>
<p><asp:Button ID="btn_Save_Change" runat="server" OnClick="btn_Save_Change_Click" /></p>
