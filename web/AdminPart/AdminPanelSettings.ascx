<%@ Control Language="C#" Inherits="telrevex.AdminPart_AdminPanelSettings" %>
<h2><%= lan.T_global_settings %></h2>
<table>
  <tr><td><%= lan.T_blog_title %></td><td><asp:TextBox ID="txt_blogTitle" runat="server" Columns="50" /></td></tr>
  <tr><td><%= lan.T_blog_desc %></td><td><asp:TextBox ID="txt_blogDescription" runat="server" Columns="50" /></td></tr>
  <tr><td><%= lan.T_blog_base_url %></td><td><asp:TextBox ID="txt_baseURL" runat="server" Columns="50" /></td></tr>
  <tr><td><%= lan.T_blog_logo_image %></td><td><asp:TextBox ID="txt_logoImage" runat="server" Columns="50" /></td></tr>
  <tr><td><%= lan.T_webmaster_name %></td><td><asp:TextBox ID="txt_blogWebMaster" runat="server" /></td></tr>
  <tr><td><%= lan.T_webmaster_email %></td><td><asp:TextBox ID="txt_blogWebMasterEmail" runat="server" /></td></tr>
  <tr><td><%= lan.T_skin %></td><td><asp:DropDownList ID="ddl_blogSkin" runat="server" /></td></tr>
  <tr><td><%= lan.T_language_code %></td><td><asp:DropDownList ID="ddl_blogLanguage" runat="server" /></td></tr>
  <tr><td><%= lan.T_rss_language_code %></td><td><asp:TextBox ID="txt_blogRssLanguage" runat="server" /></td></tr>
  <tr><td><%= lan.T_default_view %></td><td><asp:DropDownList ID="ddl_defaultViewMode" runat="server">
    <asp:ListItem Value="Normal" /><asp:ListItem Value="List" /></asp:DropDownList></td></tr>
  <tr><td><%= lan.T_article_per_page %> (<%= lan.T_normal %>)</td><td><asp:TextBox ID="txt_articlePerPageNormal" runat="server" Columns="4" /></td></tr>
  <tr><td><%= lan.T_article_per_page %> (<%= lan.T_list %>)</td><td><asp:TextBox ID="txt_articlePerPageList" runat="server" Columns="4" /></td></tr>
  <tr><td><%= lan.T_entry_per_page %></td><td><asp:TextBox ID="txt_listEntryPerPage" runat="server" Columns="4" /></td></tr>
  <tr><td><%= lan.T_split_at %> (<%= lan.T_chars %>)</td><td><asp:TextBox ID="txt_contentAutoSplitChars" runat="server" Columns="4" /></td></tr>
  <tr><td><%= lan.T_recent_articles %></td><td><asp:TextBox ID="txt_recentArticleList" runat="server" Columns="4" /></td></tr>
  <tr><td><%= lan.T_recent_comments %></td><td><asp:TextBox ID="txt_recentCommentList" runat="server" Columns="4" /></td></tr>
</table>
<p><asp:Button ID="btn_Save" runat="server" OnClick="btn_Save_Click" /></p>
