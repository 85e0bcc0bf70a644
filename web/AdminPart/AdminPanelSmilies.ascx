<%@ Control Language="C#" Inherits="telrevex.AdminPart_AdminPanelSmilies" %>
<h2><%= lan.T_smilies %></h2>
<table>
<asp:Repeater ID="rptList" runat="server"><ItemTemplate>
  <tr><td><input type="checkbox" name="selected" value="<%# Eval("sm_id") %>" /><input type="hidden" name="id" value="<%# Eval("sm_id") %>" /></td>
    <td><img src="skins/<%# Cache["blogSkin"] %>/images/smilies/<%# Eval("sm_image") %>" alt="" /></td>
    <td><input type="text" name="image" value="<%# Eval("sm_image") %>" /></td>
    <td><input type="text" name="code" value="<%# Eval("sm_code") %>" /></td></tr>
</ItemTemplate></asp:Repeater>
  <tr><td><%= lan.T_new %><input type="hidden" name="id" value="0" /></td><td></td>
    <td><input type="text" name="image" value="" /></td>
    <td><input type="text" name="code" value="" /></td></tr>
</table>
<p><asp:DropDownList ID="ddl_Action" runat="server"><asp:ListItem Value="update" /><asp:ListItem Value="delete" /></asp:DropDownList>
  <asp:Button ID="btn_Execute" runat="server" OnClick="btn_Execute_Click" /></p>
