// Stand-in for the game's push server: listens on a free loopback port, prints each request's query
// on a line starting "push server:" and answers 200.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class PushServer
{
	/// <summary>Starts the server and gives its address.</summary>
	public static string Start()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		var address = "http://127.0.0.1:" + ((IPEndPoint) probe.LocalEndpoint).Port;
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add(address + "/");
		listener.Start();
		new Thread(() => {
			while (true) {
				var context = listener.GetContext();
				Console.WriteLine("push server: " + context.Request.Url.Query.TrimStart('?'));
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();
		return address;
	}
}
