<%@ Control Language="C#" Inherits="telrevex.PageHead" %>
<!DOCTYPE html>
<html>
<head>
<%= Cache[Request.Path.EndsWith("Admin.aspx") ? "PageHead_Admin" : "PageHead"] %>
</head>
<body>
<div id="header">
  <h1><a href="Default.aspx"><%= Cache["blogTitle"] %></a></h1>
  <p><%= Cache["blogDescription"] %></p>
  <div id="menu">
    <a href="Default.aspx"><%= lan.T_index %></a>
    <a href="Default.aspx?mode=Normal"><%= lan.T_normal %></a>
    <a href="Default.aspx?mode=List"><%= lan.T_list %></a>
    <a href="Default.aspx?Selected=true"><%= lan.T_selected %></a>
    <a href="Default.aspx?act=Comment"><%= lan.T_comments %></a>
    <a href="Default.aspx?act=Gb"><%= lan.T_guestbook %></a>
    <a href="Trackback.aspx?act=List"><%= lan.T_trackbacks %></a>
    <a href="BlogEdit.aspx?act=UserLogin"><%= lan.T_login %></a>
  </div>
</div>
