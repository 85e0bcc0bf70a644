<%@ WebHandler Language="C#" Class="telrevex.Item_Delete" %>
