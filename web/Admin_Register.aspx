<%@ Page Language="C#" Inherits="telrevex.Admin_Register" %>
<%@ Register TagPrefix="uc" TagName="PageHead" Src="header.ascx" %>
<%@ Register TagPrefix="uc" TagName="PageFoot" Src="footer.ascx" %>
<uc:PageHead ID="PageHead1" runat="server" />
<div id="content"><%= lan.T_register %></div>
<uc:PageFoot ID="PageFoot1" runat="server" />
