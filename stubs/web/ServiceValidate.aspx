<%@ Page Language="C#" %>
<%-- Stand-in for the validation service (a sign-in service that can't be had here): it asks for a
     user name and sends the visitor to the return page registered for the apikey (appSetting
     "ReturnUrl." + apikey in Web.config) with un, pass (false for an empty name) and the hashed security. --%>
<script runat="server">
	void Page_Load(object sender, EventArgs e)
	{
		if (Request.QueryString["un"] == null)
			return;
		string back = ConfigurationManager.AppSettings["ReturnUrl." + Request["apikey"]];
		if (back == null)
		{
			Response.Write("apikey 未登记");
			Response.End();
		}
		string un = Request["un"].Trim();
		Response.Redirect(back + "?un=" + Server.UrlEncode(un) + "&pass=" + (un != "" ? "true" : "false")
			+ "&security=" + Server.UrlEncode(SSOLib.Assistant.HashEncoding(Request["security"])));
	}
</script>
<html>
<head><title>验证服务</title></head>
<body>
	<form method="get" action="ServiceValidate.aspx">
		<input type="hidden" name="apikey" value="<%= Server.HtmlEncode(Request["apikey"]) %>" />
		<input type="hidden" name="security" value="<%= Server.HtmlEncode(Request["security"]) %>" />
		<p>用户名 <input name="un" /> <input type="submit" value="确定" /></p>
	</form>
</body>
</html>
