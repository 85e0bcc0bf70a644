<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelGBook" %>
<h2><%= lan.T_guestbook %></h2>
<div class="pagelink"><asp:Literal ID="ltl_Page_Head_Navigate" runat="server" /></div>
<asp:Repeater ID="rptGBook" runat="server"><ItemTemplate>
  <div class="message">
    <p><%# Get_Admin_Opt(Eval("gb_id").ToString()) %> <b><%# Eval("gb_username") %></b> | <%# Eval("gb_postTime") %></p>
    <p><%# Eval("gb_content") %></p>
    <div class="reply" style="<%# Get_Reply_Style(Eval("gb_replyUsername").ToString()) %>">
      <b><%= lan.T_reply %> <%# Eval("gb_replyUsername") %></b> | <%# Eval("gb_replyTime") %>
      <p><%# Eval("gb_reply") %></p>
    </div>
  </div>
</ItemTemplate></asp:Repeater>
<div class="pagelink"><asp:Literal ID="ltl_Page_Foot_Navigate" runat="server" /></div>
<div class="commentform">
  <h3><%= lan.T_post %></h3>
  <p><%= lan.T_username %>: <asp:TextBox ID="txt_gb_username" runat="server" /></p>
  <p><%= lan.T_email %>: <asp:TextBox ID="txt_gb_Email" runat="server" /></p>
  <p><asp:Repeater ID="rpt_Smilies" runat="server"><ItemTemplate>
    <img src="skins/<%# Cache["blogSkin"] %>/images/smilies/<%# Eval("sm_image") %>" alt="<%# Eval("sm_code") %>" />
  </ItemTemplate></asp:Repeater></p>
  <p><textarea id="message" runat="server" rows="6" cols="60"></textarea></p>
  <p><%= lan.T_scode %>: <asp:TextBox ID="txt_CheckCode" runat="server" MaxLength="4" Columns="4" /> <img src="CheckCode.ashx?name=msg" alt="" /></p>
  <p><asp:CheckBox ID="chk_gb_hidden" runat="server" /> <%= lan.T_hidden %>
    <asp:CheckBox ID="chk_AutoLogin" runat="server" /> <%= lan.T_auto_login %></p>
  <p><asp:Button ID="btn_Save" runat="server" OnClick="btn_Save_Click" /></p>
</div>
