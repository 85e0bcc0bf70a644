<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelCategory" %>
<h3><%= lan.T_categories %></h3>
<ul><asp:Repeater ID="rptList" runat="server"><ItemTemplate>
  <li><a href="Default.aspx?cat=<%# Eval("cat_id") %>"><%# Eval("cat_name") %></a> (<%# Eval("cat_artCount") %>)</li>
</ItemTemplate></asp:Repeater></ul>
