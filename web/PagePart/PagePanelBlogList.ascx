<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelBlogList" %>
<%@ Register TagPrefix="uc" TagName="Announce" Src="PagePanelAnnounce.ascx" %>
<uc:Announce ID="PagePanelAnnounce1" runat="server" />
<h2><asp:Literal ID="ltl_ViewDate" runat="server" /></h2>
<div class="pagelink"><asp:Literal ID="ltl_Page_Head_Navigate" runat="server" /></div>
<table class="bloglist">
<asp:Repeater ID="rptList" runat="server"><ItemTemplate>
  <tr><td><a href="Default.aspx?cat=<%# Eval("log_catID") %>">[<%# Eval("cat_name") %>]</a></td>
    <td><a href="PermaLink.aspx?id=<%# Eval("log_id") %>"><%# Eval("log_title") %></a></td>
    <td><%# Eval("log_author") %></td><td><%# Eval("log_postTime") %></td>
    <td><%# Eval("log_commentCount") %>/<%# Eval("log_viewCount") %></td>
    <td><%# Get_Admin_Opt(Eval("log_id").ToString()) %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<div class="pagelink"><asp:Literal ID="ltl_Page_Foot_Navigate" runat="server" /></div>
