<%@ Page Language="C#" %>
<%@ Import Namespace="Microsoft.ZJVNET.CommonFunction.SSOLIB" %>
<script runat="server">
	string ErrorDesc = "";

	void Page_Load(object sender, EventArgs e)
	{
		if (Request.HttpMethod != "POST")
			return;
		if (AuthorizationAndLogon.LoginAndAuthorization(Request.Form["account"], Request.Form["password"], out ErrorDesc) == 0)
			Response.Redirect(Request["ReturnURL"] ?? "index.aspx");
	}
</script>
<html>
<head><title>登录</title></head>
<body>
	<form method="post">
		<p>帐号 <input name="account" /> 密码 <input name="password" type="password" /> <input type="submit" value="登录" /></p>
		<p id="error"><%= Server.HtmlEncode(ErrorDesc) %></p>
	</form>
</body>
</html>
