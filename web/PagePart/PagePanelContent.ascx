<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelContent" %>
<%@ Register TagPrefix="uc" TagName="Announce" Src="PagePanelAnnounce.ascx" %>
<uc:Announce ID="PagePanelAnnounce1" runat="server" />
<h2><asp:Literal ID="ltl_ViewDate" runat="server" /></h2>
<div class="pagelink"><asp:Literal ID="ltl_Page_Head_Navigate" runat="server" /></div>
<asp:Repeater ID="rptList" runat="server"><ItemTemplate>
  <div class="article">
    <h3><a href="PermaLink.aspx?id=<%# Eval("log_id") %>"><%# Eval("log_title") %></a></h3>
    <p class="info"><%= lan.T_category %>: <a href="Default.aspx?cat=<%# Eval("log_catID") %>"><%# Eval("cat_name") %></a>
      | <%= lan.T_author %>: <%# Eval("log_author") %> | <%# Eval("log_postTime") %></p>
    <div class="content"><%# Content_Substring(Eval("log_content").ToString(), (int)Eval("log_id")) %></div>
    <p class="opt"><%# Get_Admin_Opt(Eval("log_id").ToString()) %>
      <%= lan.T_views %> <%# Eval("log_viewCount") %> | <a href="PermaLink.aspx?id=<%# Eval("log_id") %>"><%= lan.T_comments %> <%# Eval("log_commentCount") %></a>
      | <%= lan.T_trackbacks %> <%# Eval("log_trackbackCount") %></p>
  </div>
</ItemTemplate></asp:Repeater>
<div class="pagelink"><asp:Literal ID="ltl_Page_Foot_Navigate" runat="server" /></div>
