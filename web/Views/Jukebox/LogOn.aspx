<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Jukebox - Sign in</title></head>
<body>
  <h1>Staff sign in</h1>
  <form method="post">
    <p>Login: <input type="text" name="uiLogin" /></p>
    <p>Password: <input type="password" name="uiPassword" /></p>
    <p><input type="submit" value="Sign in" /></p>
  </form>
</body>
</html>
