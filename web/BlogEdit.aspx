<%@ Page Language="C#" Inherits="telrevex.BlogEdit" %>
<%@ Register TagPrefix="uc" TagName="PageHead" Src="header.ascx" %>
<%@ Register TagPrefix="uc" TagName="PageFoot" Src="footer.ascx" %>
<uc:PageHead ID="PageHead1" runat="server" />
<div id="content"><asp:PlaceHolder ID="phControl" runat="server" /></div>
<uc:PageFoot ID="PageFoot1" runat="server" />
