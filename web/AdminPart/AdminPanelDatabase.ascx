<%@ Control Language="C#" Inherits="telrevex.AdminPart_AdminPanelDatabase" %>
<h2><%= lan.T_database %></h2>
<p><%= lan.T_db_path %>: <asp:Literal ID="ltl_DbPath" runat="server" /></p>
<p><%= lan.T_db_size %>: <asp:Literal ID="ltl_DbSize" runat="server" /></p>
<p><asp:Button ID="btn_Backup" runat="server" OnClick="btn_Backup_Click" /></p>
<h3><%= lan.T_backup_list %></h3>
<ul><asp:Literal ID="ltl_BackupList" runat="server" /></ul>
