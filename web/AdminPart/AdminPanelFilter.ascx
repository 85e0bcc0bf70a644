<%@ Control Language="C#" Inherits="telrevex.LanguageInit_UserControl" %>
<h2><%= lan.T_word_filter %></h2>
