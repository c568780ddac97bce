/*
 * Runs the server and client programs as separate dotnet processes on a loopback port and checks
 * what they print. Each program's standard output is collected into a StringBuilder, and WaitFor
 * polls that text for an expected line. The first test starts the server, waits until it reports
 * it is listening, then starts the client and checks both synchronous and async Showup results.
 * The second test runs the client with nothing listening and expects a SocketException in its
 * output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class WelneriaTests
{
	internal static int FreePort()
	{
		// Port 0 lets the OS pick an unused port; stopping the listener frees it for the launched
		// program.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	static Process Launch(string program, string args, StringBuilder output)
	{
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, program + ".dll") + " " + args) { RedirectStandardOutput = true, UseShellExecute = false };
		Process p = Process.Start(info);
		// Output events arrive on another thread, so appends lock the same builder that WaitFor
		// reads under lock.
		p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
		p.BeginOutputReadLine();
		return p;
	}

	static bool WaitFor(StringBuilder output, string text)
	{
		// 300 checks with a 100 ms sleep after each failed one give about 30 seconds.
		for (int i = 0; i < 300; i++, Thread.Sleep(100))
			lock (output)
				if (output.ToString().Contains(text))
					return true;
		return false;
	}

	[Fact]
	public void TheClientShowsUpSynchronouslyAndAsynchronously()
	{
		int port = FreePort();
		StringBuilder serverOut = new StringBuilder(), clientOut = new StringBuilder();
		using Process server = Launch("WelneriaServer", port.ToString(), serverOut);
		try
		{
			// The client starts only after this, so it never connects before the server reports
			// listening.
			Assert.True(WaitFor(serverOut, "listening"));
			using Process client = Launch("WelneriaClient", "127.0.0.1 " + port, clientOut);
			try
			{
				Assert.True(WaitFor(clientOut, "(async response) Showup name"));
				string text = clientOut.ToString();
				Assert.Contains("(synchronous response) Showup succedded", text);
				Assert.Contains("(synchronous response) Showup name = 'Test Player (sync)", text);
				Assert.Contains("(async response) Showup succedded", text);
				Assert.Contains("(async response) Showup name = 'Test Player (async)", text);
				Assert.True(WaitFor(serverOut, "Showup: Test Player (async)"));
			}
			finally
			{
				client.Kill();
			}
		}
		finally
		{
			server.Kill();
		}
	}

	[Fact]
	public void WithNoServerTheClientPrintsTheSocketErrorAndExits()
	{
		var output = new StringBuilder();
		using Process client = Launch("WelneriaClient", "127.0.0.1 " + FreePort(), output);
		Assert.True(client.WaitForExit(30000));
		// The parameterless overload also waits until redirected output has been fully read, so
		// the text checked next is complete.
		client.WaitForExit();
		Assert.Contains("SocketException", output.ToString());
	}
}
