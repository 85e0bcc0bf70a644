<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelArticle" %>
<div class="article">
  <h2><asp:Literal ID="ltl_log_title" runat="server" /></h2>
  <p class="info"><%= lan.T_category %>: <a href="Default.aspx?cat=<%= cat_id %>"><asp:Literal ID="ltl_Category" runat="server" /></a>
    | <%= lan.T_author %>: <asp:Literal ID="ltl_log_author" runat="server" /> | <asp:Literal ID="ltl_log_postTime" runat="server" /></p>
  <div class="content"><asp:Literal ID="ltl_log_content" runat="server" /></div>
  <p class="opt"><asp:Literal ID="ltl_Admin_Opt" runat="server" />
    <%= lan.T_views %> <asp:Literal ID="ltl_log_viewCount" runat="server" />
    | <%= lan.T_comments %> <asp:Literal ID="ltl_log_commentCount" runat="server" />
    | <%= lan.T_trackbacks %> <asp:Literal ID="ltl_log_trackbackCount" runat="server" />
    | <%= lan.T_trackback_url %>: <%= Cache["baseURL"] %>Trackback.aspx?id=<%= Request.QueryString["id"] %></p>
</div>
<div class="comments">
  <h3><%= lan.T_comments %></h3>
  <asp:Repeater ID="rpt_Comment" runat="server"><ItemTemplate>
    <div class="comment" id="comm<%# Eval("comm_id") %>">
      <p><%# Get_Admin_Opt(Eval("comm_id").ToString()) %> <b><%# Eval("comm_author") %></b> | <%# Eval("comm_postTime") %></p>
      <p><%# Eval("comm_content") %></p>
    </div>
  </ItemTemplate></asp:Repeater>
</div>
<div class="commentform">
  <h3><%= lan.T_post %> <%= lan.T_comments %></h3>
  <p><%= lan.T_username %>: <asp:TextBox ID="txt_comm_username" runat="server" /></p>
  <p><%= lan.T_email %>: <asp:TextBox ID="txt_comm_Email" runat="server" /></p>
  <p><asp:Repeater ID="rpt_Smilies" runat="server"><ItemTemplate>
    <img src="skins/<%# Cache["blogSkin"] %>/images/smilies/<%# Eval("sm_image") %>" alt="<%# Eval("sm_code") %>" />
  </ItemTemplate></asp:Repeater></p>
  <p><textarea id="message" runat="server" rows="6" cols="60"></textarea></p>
  <p><%= lan.T_scode %>: <asp:TextBox ID="txt_CheckCode" runat="server" MaxLength="4" Columns="4" /> <img src="CheckCode.ashx?name=comm" alt="" /></p>
  <p><asp:CheckBox ID="chk_comm_hidden" runat="server" /> <%= lan.T_hidden %>
    <asp:CheckBox ID="chk_AutoLogin" runat="server" /> <%= lan.T_auto_login %></p>
  <p><asp:Button ID="btn_Save" runat="server" OnClick="btn_Save_Click" /></p>
</div>
