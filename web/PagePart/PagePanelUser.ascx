<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelUser" %>
<h3><%= lan.T_user_panel %></h3>
<asp:MultiView ID="UserStateView" runat="server">
  <asp:View ID="view_Login" runat="server">
    <p><%= lan.T_username %>: <asp:TextBox ID="txt_UserName" runat="server" Columns="12" /></p>
    <p><%= lan.T_password %>: <asp:TextBox ID="txt_Password" runat="server" TextMode="Password" Columns="12" /></p>
    <p><%= lan.T_scode %>: <asp:TextBox ID="txt_CheckCode" runat="server" MaxLength="4" Columns="4" /> <img src="CheckCode.ashx?name=login" alt="" /></p>
    <p><asp:Button ID="btn_Login" runat="server" OnClick="btn_Login_Click" /></p>
  </asp:View>
  <asp:View ID="view_LoginSucceed" runat="server">
    <p><%= lan.T_login_as %> <b><asp:Literal ID="ltl_UserName" runat="server" /></b></p>
    <ul>
      <li><a href="BlogEdit.aspx"><%= lan.T_new_article %></a></li>
      <li><a href="Default.aspx?act=UserEdit"><%= lan.T_edit_profile %></a></li>
      <li><a href="Admin.aspx"><%= lan.T_administration %></a></li>
      <li><asp:HyperLink ID="hlnk_LoginOut" runat="server" NavigateUrl="~/Default.aspx?act=LoginOut" /></li>
    </ul>
  </asp:View>
</asp:MultiView>
