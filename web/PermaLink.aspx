<%@ Page Language="C#" Inherits="telrevex.PermaLink" %>
<%@ Register TagPrefix="uc" TagName="PageHead" Src="header.ascx" %>
<%@ Register TagPrefix="uc" TagName="PageFoot" Src="footer.ascx" %>
<uc:PageHead ID="PageHead1" runat="server" />
<form id="frm_PermaLink" runat="server">
<div id="content"><uc:Article ID="PagePanelArticle1" runat="server" /></div>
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
