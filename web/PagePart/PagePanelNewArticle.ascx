<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelNewArticle" %>
<h3><%= lan.T_recent_articles %></h3>
<ul><asp:Repeater ID="rptList" runat="server"><ItemTemplate>
  <li><a href="PermaLink.aspx?id=<%# Eval("log_id") %>"><%# Title_Substring(Eval("log_title").ToString(), 24) %></a></li>
</ItemTemplate></asp:Repeater></ul>
