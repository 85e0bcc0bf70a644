<%@ Control Language="C#" Inherits="telrevex.PagePart_PagePanelComment" %>
<h2><%= lan.T_comments %></h2>
<div class="pagelink"><asp:Literal ID="ltl_Page_Head_Navigate" runat="server" /></div>
<asp:Repeater ID="rptComment" runat="server"><ItemTemplate>
  <div class="comment">
    <p><%# Get_Admin_Opt(Eval("log_id").ToString(), Eval("comm_id").ToString()) %>
      <b><%# Eval("comm_author") %></b> | <%# Eval("comm_postTime") %>
      | <a href="PermaLink.aspx?id=<%# Eval("log_id") %>"><%# Eval("log_title") %></a></p>
    <p><%# Eval("comm_content") %></p>
  </div>
</ItemTemplate></asp:Repeater>
<div class="pagelink"><asp:Literal ID="ltl_Page_Foot_Navigate" runat="server" /></div>
