<%@ Control Language="C#" Inherits="telrevex.AdminPart_AdminPanelLinks" %>
<h2><%= lan.T_links %></h2>
<table>
<asp:Repeater ID="rptList" runat="server"><ItemTemplate>
  <tr><td><input type="checkbox" name="selected" value="<%# Eval("lnk_ID") %>" /><input type="hidden" name="id" value="<%# Eval("lnk_ID") %>" /></td>
    <td><input type="text" name="name" value="<%# Eval("lnk_Name") %>" /></td>
    <td><input type="text" name="link" value="<%# Eval("lnk_Link") %>" size="40" /></td>
    <td><input type="text" name="rss" value="<%# Eval("lnk_Rss") %>" size="40" /></td></tr>
</ItemTemplate></asp:Repeater>
  <tr><td><%= lan.T_new %><input type="hidden" name="id" value="0" /></td>
    <td><input type="text" name="name" value="" /></td>
    <td><input type="text" name="link" value="" size="40" /></td>
    <td><input type="text" name="rss" value="" size="40" /></td></tr>
</table>
<p><asp:DropDownList ID="ddl_Action" runat="server"><asp:ListItem Value="update" /><asp:ListItem Value="delete" /></asp:DropDownList>
  <asp:Button ID="btn_Execute" runat="server" OnClick="btn_Execute_Click" /></p>
