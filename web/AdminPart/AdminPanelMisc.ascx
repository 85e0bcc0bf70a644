<%@ Control Language="C#" Inherits="telrevex.AdminPart_AdminPanelMisc" %>
<h2><%= lan.T_misc %></h2>
