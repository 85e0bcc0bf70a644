<%@ Control Language="C#" Inherits="telrevex.AdminPart_AdminPanelAnnounce" %>
<h2><%= lan.T_announcement %></h2>
<p><asp:Repeater ID="rptList" runat="server"><ItemTemplate>
  <img src="skins/<%# Cache["blogSkin"] %>/images/smilies/<%# Eval("sm_image") %>" alt="<%# Eval("sm_code") %>" /> <%# Eval("sm_code") %>
</ItemTemplate></asp:Repeater></p>
<p><textarea id="message" runat="server" rows="8" cols="70"></textarea></p>
<p><asp:CheckBox ID="chk_Show" runat="server" /></p>
<p><asp:Button ID="btn_Save" runat="server" OnClick="btn_Save_Click" /></p>
