<%@ Page Language="C#" Inherits="Microsoft.ZJVNET.CommonFunction.SSOLIB.AuthWebPage" %>
<%-- SSO entry page: sso.aspx?SPID=...&BackURL=... sends the visitor on to the SP (or to login.aspx) --%>
