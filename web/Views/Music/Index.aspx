<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Jukebox - Music</title></head>
<body>
  <h1 id="heading">Categories</h1>
  <ul id="list"></ul>
  <p><a href="<%= Url.Action("Index", "Jukebox") %>">Back</a></p>
  <script>
    // Lists what a Music action answers; a click on an entry shows the next level, and a track
    // is queued through the jukebox's Add action.
    function show(action, id, heading) {
      var request = new XMLHttpRequest();
      request.open("GET", "<%= Url.Content("~/Music/") %>" + action + "/" + encodeURIComponent(id));
      request.onload = function () {
        var list = document.getElementById("list");
        list.innerHTML = "";
        document.getElementById("heading").textContent = heading;
        var items = request.responseXML.documentElement.children;
        for (var i = 0; i < items.length; i++) {
          var item = items[i], link = document.createElement("a"), name = item.textContent;
          link.textContent = name;
          if (item.nodeName == "category") {
            link.href = "#";
            link.onclick = function (name) { return function () { show("Artists", name, name); return false; }; }(name);
          } else if (item.nodeName == "artist") {
            link.href = "#";
            link.onclick = function (name) { return function () { show("Tracks", name, name); return false; }; }(name);
          } else {
            link.href = "<%= Url.Content("~/Jukebox/Add/") %>" + item.getAttribute("id");
          }
          var entry = document.createElement("li");
          entry.appendChild(link);
          list.appendChild(entry);
        }
      };
      request.send();
    }
    show("Categories", "", "Categories");
  </script>
</body>
</html>
