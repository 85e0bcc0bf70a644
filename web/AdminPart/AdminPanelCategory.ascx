<%@ Control Language="C#" Inherits="telrevex.AdminPart_AdminPanelCategory" %>
<h2><%= lan.T_category %></h2>
<table>
<asp:Repeater ID="rptList" runat="server"><ItemTemplate>
  <tr><td><input type="checkbox" name="selected" value="<%# Eval("cat_id") %>" /><input type="hidden" name="id" value="<%# Eval("cat_id") %>" /></td>
    <td><input type="text" name="name" value="<%# Eval("cat_name") %>" /></td>
    <td><%= lan.T_order %> <input type="text" name="order" value="<%# Eval("cat_order") %>" size="4" /></td></tr>
</ItemTemplate></asp:Repeater>
  <tr><td><%= lan.T_new %><input type="hidden" name="id" value="0" /></td>
    <td><input type="text" name="name" value="" /></td>
    <td><%= lan.T_order %> <input type="text" name="order" value="0" size="4" /></td></tr>
</table>
<p><asp:DropDownList ID="ddl_Action" runat="server"><asp:ListItem Value="update" /><asp:ListItem Value="delete" /></asp:DropDownList>
  <asp:Button ID="btn_Execute" runat="server" OnClick="btn_Execute_Click" /><br /><%= lan.T_delete_cat_note %></p>
