// Stand-in for the Welneria game server: listens on loopback at the port given, reads 64-byte messages and answers
// each Showup (1, 10, name from byte 2) with 16, 10, status 1 (OK) and the name from byte 3, printing each player.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

class WelneriaServer
{
	const byte P2L = 1;
	const byte L2P = 16;
	const byte CODE_SHOWUP = 10;
	const byte STATUS_OK = 1;

	static async Task Main(string[] args)
	{
		var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 19999);
		listener.Start();
		Console.WriteLine("Welneria server listening on " + listener.LocalEndpoint);
		while (true)
		{
			TcpClient client = await listener.AcceptTcpClientAsync();
			_ = Task.Run(() => Serve(client));
		}
	}

	static async Task Serve(TcpClient client)
	{
		using (client)
		{
			NetworkStream stream = client.GetStream();
			byte[] message = new byte[64];
			try
			{
				while (true)
				{
					await stream.ReadExactlyAsync(message, 0, 64);
					if (message[0] != P2L || message[1] != CODE_SHOWUP)
						continue;
					string name = Encoding.ASCII.GetString(message, 2, 62).TrimEnd('\0');
					Console.WriteLine("Showup: " + name);
					byte[] answer = new byte[64];
					answer[0] = L2P;
					answer[1] = CODE_SHOWUP;
					answer[2] = STATUS_OK;
					Array.Copy(message, 2, answer, 3, 61);
					await stream.WriteAsync(answer, 0, 64);
				}
			}
			catch (System.IO.IOException)
			{
			}
		}
	}
}
