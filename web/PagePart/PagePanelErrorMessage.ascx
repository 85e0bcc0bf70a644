<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelErrorMessage" %>
<div class="error">
  <h2><%= lan.T_error_occured %> <asp:Literal ID="ltl_ErrCategory" runat="server" /></h2>
  <ul><asp:Literal ID="ltl_ErrMessage" runat="server" /></ul>
  <p><a href="javascript:history.back()"><%= lan.T_back %></a> | <a href="Default.aspx"><%= lan.T_index %></a></p>
</div>
