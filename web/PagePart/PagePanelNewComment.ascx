<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelNewComment" %>
<h3><%= lan.T_recent_comments %></h3>
<ul><asp:Repeater ID="rptList" runat="server"><ItemTemplate>
  <li><a href="PermaLink.aspx?id=<%# Eval("log_id") %>#comm<%# Eval("comm_id") %>"><%# Title_Substring(Eval("comm_content").ToString(), 24) %></a></li>
</ItemTemplate></asp:Repeater></ul>
