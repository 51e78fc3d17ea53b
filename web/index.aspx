<%@ Page Language="C#" %>
<%-- Mono's FormsAuthentication sends a sign-in with no ReturnUrl here. --%>
<% Response.Redirect("~/Jukebox"); %>
