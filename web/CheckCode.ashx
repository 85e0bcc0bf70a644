<%@ WebHandler Language="C#" Class="telrevex.HttpHandle.CheckCode" %>
