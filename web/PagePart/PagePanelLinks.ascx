<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelLinks" %>
<h3><%= lan.T_links %></h3>
<ul><asp:Repeater ID="rptList" runat="server"><ItemTemplate>
  <li><a href="<%# Eval("lnk_Link") %>"><%# Eval("lnk_Name") %></a></li>
</ItemTemplate></asp:Repeater></ul>
