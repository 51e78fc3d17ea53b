<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Jukebox</title></head>
<body>
  <h1>Select a song</h1>
  <p><a href="<%= Url.Action("Index", "Music") %>">Browse the music</a></p>
  <p><a href="<%= Url.Action("Index") %>">Back</a></p>
</body>
</html>
