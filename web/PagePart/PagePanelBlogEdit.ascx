<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelBlogEdit" %>
<%@ Register TagPrefix="FCKeditorV2" Namespace="FredCK.FCKeditorV2" Assembly="telrevex" %>
<form id="frm_BlogEdit" runat="server">
<script type="text/javascript">
function CheckInputForm() {
  if (document.getElementById('<%= txt_log_title.ClientID %>').value.replace(/\s/g, '') == '') { alert('<%= lan.T_title_invalid %>'); return false; }
  if (document.getElementById('<%= fckMessage.ClientID %>').value.replace(/\s/g, '') == '') { alert('<%= lan.T_content_blank %>'); return false; }
  return true;
}
</script>
<h2><%= lan.T_new_article %></h2>
<p><%= lan.T_author %>: <asp:Literal ID="ltl_User" runat="server" /></p>
<p><%= lan.T_category %>: <asp:DropDownList ID="ddl_log_catid" runat="server" /></p>
<p><%= lan.T_title %>: <asp:TextBox ID="txt_log_title" runat="server" Columns="60" /></p>
<p><%= lan.T_content %>:<br /><FCKeditorV2:FCKeditor ID="fckMessage" runat="server" /></p>
<p><%= lan.T_mode %>: <asp:DropDownList ID="ddl_log_mode" runat="server">
    <asp:ListItem Value="1" Text="公共" /><asp:ListItem Value="2" Text="私人" /><asp:ListItem Value="0" Text="草稿" />
  </asp:DropDownList>
  <asp:CheckBox ID="chk_log_locked" runat="server" /> <%= lan.T_locked %>
  <asp:CheckBox ID="chk_log_selected" runat="server" /> <%= lan.T_selected %></p>
<p><%= lan.T_post_time %>: <asp:TextBox ID="txt_log_postTime" runat="server" /></p>
<p><%= lan.T_trackback_url %>: <asp:TextBox ID="txt_log_trackbackurl" runat="server" Columns="60" /></p>
<p><asp:Button ID="btn_Submit" runat="server" Text="提交" OnClick="btn_Submit_Click" />
  <asp:Button ID="btn_Reset" runat="server" Text="重置" />
  <asp:Button ID="btn_Cancel" runat="server" Text="取消" /></p>
</form>
