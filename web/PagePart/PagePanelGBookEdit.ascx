<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelGBookEdit" %>
<form id="frm_MsgEdit" runat="server">
<h2><%= lan.T_guestbook %> - <%= lan.T_reply %></h2>
<p><textarea id="entry" runat="server" rows="4" cols="60" readonly="readonly"></textarea></p>
<p><asp:Repeater ID="rpt_Smilies" runat="server"><ItemTemplate>
  <img src="skins/<%# Cache["blogSkin"] %>/images/smilies/<%# Eval("sm_image") %>" alt="<%# Eval("sm_code") %>" />
</ItemTemplate></asp:Repeater></p>
<p><textarea id="message" runat="server" rows="6" cols="60"></textarea></p>
<p><%= lan.T_scode %>: <asp:TextBox ID="txt_CheckCode" runat="server" MaxLength="4" Columns="4" /> <img src="CheckCode.ashx?name=msg" alt="" /></p>
<p><asp:Button ID="btn_Save" runat="server" OnClick="btn_Save_Click" /></p>
</form>
