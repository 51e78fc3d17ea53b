<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Jukebox</title></head>
<body>
  <h1>Jukebox</h1>
  <ul>
    <li><a href="<%= Url.Action("Index", "Music") %>">Choose a song</a></li>
    <li><a href="<%= Url.Action("Playlist") %>">Playlist</a></li>
    <li><a href="<%= Url.Action("AddCommercial") %>">Add a commercial (staff)</a></li>
  </ul>
</body>
</html>
