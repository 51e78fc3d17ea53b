<%@ Application Inherits="Jukebox.MvcApplication" Language="C#" %>
