<%@ Control Language="C#" Inherits="telrevex.LanguageInit_UserControl" %>
<h2><%= lan.T_user_group %></h2>
