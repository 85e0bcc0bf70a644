<%@ Control Language="C#" Inherits="telrevex.AdminPart_AdminPanelBasic" %>
<h2><%= lan.T_general_info %></h2>
<ul>
  <li><%= lan.T_server_software %>: <%= Request.ServerVariables["SERVER_SOFTWARE"] %></li>
  <li><%= lan.T_server_time %>: <%= DateTime.Now %></li>
  <li><%= lan.T_app_path %>: <%= Request.PhysicalApplicationPath %></li>
</ul>
<p><asp:LinkButton ID="lbtn_CacheClear" runat="server" OnClick="lbtn_CacheClear_Click"><%= lan.T_clean_cache %></asp:LinkButton> |
  <asp:LinkButton ID="lbtn_SiteClose" runat="server" OnClick="lbtn_SiteClose_Click"><%= lan.T_close_site %></asp:LinkButton></p>
