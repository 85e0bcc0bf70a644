<%@ Control Language="C#" Inherits="telrevex.AdminPart_AdminPanelAttachment" %>
<h2><%= lan.T_attachments %></h2>
<asp:Literal ID="ltl_Attachment" runat="server" />
