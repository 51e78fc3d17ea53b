<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Jukebox - Add a commercial</title></head>
<body>
  <h1>Add a commercial</h1>
  <form method="post">
    <p>Commercial: <input type="text" name="uiCommercial" /></p>
    <p>Seconds: <input type="text" name="uiSeconds" /></p>
    <p><input type="submit" value="Add" /></p>
  </form>
</body>
</html>
