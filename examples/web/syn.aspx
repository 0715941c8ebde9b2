<%@ Page Language="C#" Inherits="SSOLib.SynPageBase" %>
<%-- the validation service returns here: SynPageBase checks security, sets the session and goes back --%>
