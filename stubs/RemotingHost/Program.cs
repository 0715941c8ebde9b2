// Stand-in for the token server, which can't be had here: serves the library's TokenManager as a
// well-known object on tcp://127.0.0.1:8090/TokenManager, set up from RemotingHost.exe.config (its
// remoting section and the same appSettings as the example site). Run by Mono from stubs/start.
using System;
using System.Runtime.Remoting;
using System.Threading;

namespace RemotingHost
{
	class Program
	{
		static void Main()
		{
			RemotingConfiguration.Configure(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, false);
			Console.WriteLine("TokenManager served on tcp://127.0.0.1:8090/TokenManager");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
