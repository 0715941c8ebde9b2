<%@ Page Language="C#" %>
<%@ Import Namespace="Microsoft.ZJVNET.CommonFunction.SSOLIB" %>
<script runat="server">
	void Page_Load(object sender, EventArgs e)
	{
		AuthorizationAndLogon.Logout();
	}
</script>
<html>
<head><title>退出</title></head>
<body><p>已退出。<a href="index.aspx">首页</a></p></body>
</html>
