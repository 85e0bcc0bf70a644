<%@ Page Language="C#" Inherits="telrevex.Admin" %>
<%@ Register TagPrefix="uc" TagName="PageHead" Src="header.ascx" %>
<%@ Register TagPrefix="uc" TagName="PageFoot" Src="footer.ascx" %>
<uc:PageHead ID="PageHead1" runat="server" />
<form id="frm_Admin" runat="server">
<div id="adminmenu">
  <a href="Admin.aspx?in=Basic"><%= lan.T_general_info %></a> |
  <a href="Admin.aspx?in=Announce"><%= lan.T_announcement %></a> |
  <a href="Admin.aspx?in=Settings"><%= lan.T_global_settings %></a> |
  <a href="Admin.aspx?in=Category"><%= lan.T_category %></a> |
  <a href="Admin.aspx?in=Links"><%= lan.T_links %></a> |
  <a href="Admin.aspx?in=Smilies"><%= lan.T_smilies %></a> |
  <a href="Admin.aspx?in=Attachment"><%= lan.T_attachments %></a> |
  <a href="Admin.aspx?in=Database"><%= lan.T_database %></a> |
  <a href="Admin.aspx?in=Filter"><%= lan.T_word_filter %></a> |
  <a href="Admin.aspx?in=Group"><%= lan.T_user_group %></a> |
  <a href="Admin.aspx?in=Misc"><%= lan.T_misc %></a>
</div>
<div id="admin"><asp:PlaceHolder ID="ph_Part" runat="server" /></div>
</form>
<uc:PageFoot ID="PageFoot1" runat="server" />
