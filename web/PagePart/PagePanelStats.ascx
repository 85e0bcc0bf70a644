<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelStats" %>
<h3><%= lan.T_stats %></h3>
<ul>
  <li><%= lan.T_articles %>: <asp:Literal ID="ltl_Log" runat="server" /></li>
  <li><%= lan.T_comments %>: <asp:Literal ID="ltl_Comment" runat="server" /></li>
  <li><%= lan.T_trackbacks %>: <asp:Literal ID="ltl_TrackBacks" runat="server" /></li>
  <li><%= lan.T_visitors %>: <asp:Literal ID="ltl_Visitor" runat="server" /></li>
  <li><%= lan.T_online_user %>: <asp:Literal ID="ltl_OnlineUser" runat="server" /></li>
</ul>
