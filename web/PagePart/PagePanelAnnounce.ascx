<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelAnnounce" %>
<div class="announce">
  <h3><%= lan.T_announcement %> <small><asp:Literal ID="ltl_AnnDate" runat="server" /></small></h3>
  <p><asp:Literal ID="ltl_AnnContent" runat="server" /></p>
</div>
