<%@ Page Language="C#" %>
<html>
<head><title>示例站点</title></head>
<body>
	<p>当前用户：<%= Server.HtmlEncode(Convert.ToString(Session["UserAccount"])) %></p>
	<p><%= Server.HtmlEncode(Request.Url.Query) %></p>
	<ul>
		<li><a href="sso.aspx?SPID=EX000001&amp;BackURL=http://127.0.0.1:8080/index.aspx">单点登录入口（SP EX000001）</a></li>
		<li><a href="member.aspx">需要验证的页面</a></li>
		<li><a href="logout.aspx">退出</a></li>
	</ul>
</body>
</html>
