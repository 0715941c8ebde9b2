<%@ Application Language="C#" %>
<%@ Import Namespace="Microsoft.ZJVNET.CommonFunction.SSOLIB" %>
<script runat="server">
	// The library's refresh handlers run on timers that the hosting site starts.
	static System.Timers.Timer[] timers;

	void Application_Start(object sender, EventArgs e)
	{
		double interval = double.Parse(ConfigurationManager.AppSettings["RefreshSecond"]) * 1000;
		timers = new System.Timers.Timer[] { new System.Timers.Timer(interval), new System.Timers.Timer(interval), new System.Timers.Timer(interval) };
		timers[0].Elapsed += KeyManager.ActiveVnetKEY;
		timers[1].Elapsed += KeyManager.UpdateSPKEYS;
		timers[2].Elapsed += LocalSPList.UpdateLocalSPList;
		foreach (System.Timers.Timer timer in timers)
			timer.Start();
	}
</script>
