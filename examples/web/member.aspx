<%@ Page Language="C#" Inherits="SSOLib.ValidatePageBase" %>
<html>
<head><title>会员页</title></head>
<body>
	<p>验证通过的用户：<span id="user"><%= Server.HtmlEncode(Convert.ToString(Session["UserName"])) %></span></p>
	<p><a href="index.aspx">首页</a></p>
</body>
</html>
