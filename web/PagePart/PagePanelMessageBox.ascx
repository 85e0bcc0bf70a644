<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelMessageBox" %>
<div class="message">
  <h2><%= lan.T_op_result %></h2>
  <p><asp:Literal ID="ltl_Message" runat="server" /></p>
  <p><a href="<%= Url ?? "Default.aspx" %>"><%= lan.T_back %></a></p>
</div>
