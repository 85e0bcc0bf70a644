<%@ Control Language="C#" Inherits="telrevex.PageFoot" %>
<div id="footer">
  <p>&copy; <%= Cache["blogWebMaster"] %> - <%= Cache["blogTitle"] %></p>
</div>
</body>
</html>
