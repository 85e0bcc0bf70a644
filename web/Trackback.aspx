<%@ Page Language="C#" Inherits="telrevex.Trackback" %>
<%@ Register TagPrefix="uc" TagName="PageHead" Src="header.ascx" %>
<%@ Register TagPrefix="uc" TagName="PageFoot" Src="footer.ascx" %>
<uc:PageHead ID="PageHead1" runat="server" />
<form id="frm_Default" runat="server">
<div id="content">
  <h2><%= lan.T_trackbacks %></h2>
  <div class="pagelink"><asp:Literal ID="ltl_Page_Head_Navigate" runat="server" /></div>
  <asp:Repeater ID="rptTrackback" runat="server"><ItemTemplate>
    <div class="trackback">
      <h3><%# Get_Admin_Opt(Eval("log_id").ToString(), Eval("tb_id").ToString()) %>
        <a href="<%# Eval("tb_url") %>"><%# Eval("tb_title") %></a></h3>
      <p><%# Eval("tb_blog") %> | <%# Eval("tb_time") %> | <a href="PermaLink.aspx?id=<%# Eval("log_id") %>"><%# Eval("log_title") %></a></p>
      <p><%# Eval("tb_excerpt") %></p>
    </div>
  </ItemTemplate></asp:Repeater>
  <div class="pagelink"><asp:Literal ID="ltl_Page_Foot_Navigate" runat="server" /></div>
</div>
<div id="sidebar">
  <uc:User ID="PagePanelUser1" runat="server" />
  <uc:Category ID="PagePanelCategory1" runat="server" />
  <blog:telrevexCalendar ID="calendar" runat="server" />
  <uc:NewArticle ID="PagePanelNewArticle1" runat="server" />
  <uc:NewComment ID="PagePanelNewComment1" runat="server" />
  <uc:Search ID="PagePanelSearch1" runat="server" />
  <uc:Stats ID="PagePanelStats1" runat="server" />
  <uc:Links ID="PagePanelLinks1" runat="server" />
</div>
</form>
<uc:PageFoot ID="PageFoot1" runat="server" />
