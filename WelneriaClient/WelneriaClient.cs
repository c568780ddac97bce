using System;
using System.Text;
using System.Net.Sockets;
using System.Net.NetworkInformation;

/* 
 * Notes from the Game dev.
 * ..........................
 * The bytes cannot exceed 64. 
 * The first two bytes are clipped from the total data, so the actual data transmitted on server is 62.
 * To compile this project on command line:
 * cmd: csc WelneriaClient.cs
 * cmd: WelneriaClient.exe 127.0.0.1 19999
 **/

class WelneriaClient
{
	/* Byte codes:
	 * Byte for P2L or L2P; 1 -> Player to Lion; 16 -> Lion to Player
	 * Index 1 -> Code 10 is Showup
	 * */
	const byte P2L = 1;
	const byte L2P = 16;
	const byte CODE_SHOWUP = 10;
	const byte CODE_SHOWUP_RESPONSE = 10;

	const byte STATUS_ERROR = 0;
	const byte STATUS_OK = 1;

	// Socket a system net socket (not socket server)
	Socket mWelneriaSocket;
	byte[] mGameMsg;
	byte[] mWelneriaMsg;
	Encoding mAscii;

	WelneriaClient ()
	{
		mWelneriaSocket = null;
		mGameMsg = new byte [ 64];
		mWelneriaMsg = new byte [ 64];
		mAscii = System.Text.Encoding.ASCII;
	}

	void ConnectWithWelneria (string addr, int port)
	{
		mWelneriaSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		mWelneriaSocket.Connect(addr, port);
	}

	void ReceiveResponse ()
	{
		mWelneriaSocket.Receive(mWelneriaMsg);
		if ((mWelneriaMsg [0] == L2P)
			&& (mWelneriaMsg [1] == CODE_SHOWUP)
			&& (mWelneriaMsg [2] == STATUS_OK))
		{
		  System.Console.WriteLine( "(synchronous response) Showup succedded");
		  System.Console.WriteLine( "(synchronous response) Showup name = '{0}'", mAscii.GetString( mWelneriaMsg, 3, 61));
		}
	}

	void ReceiveAsyncResponse ()
	{
	  AsyncCallback asyncCallback = new AsyncCallback(onWelneriaAsyncMessage);
	  mWelneriaSocket.BeginReceive( mWelneriaMsg, 0, mWelneriaMsg.Length, SocketFlags.None, asyncCallback, 0);
	}
	public void onWelneriaAsyncMessage (IAsyncResult ar)
	{
		try
		{
		  int bytes = mWelneriaSocket.EndReceive(ar);
		  if ((bytes >= 64)
			  && (mWelneriaMsg [0] == L2P)
			  && (mWelneriaMsg [1] == CODE_SHOWUP)
			  && (mWelneriaMsg [2] == STATUS_OK))
		  {
			  string response = mAscii.GetString( mWelneriaMsg, 3, 61);
			  System.Console.WriteLine( "(async response) Showup succedded");
			  System.Console.WriteLine( "(async response) Showup name = '{0}'", response);
		  }
		}
		catch (Exception e)
		{
		  System.Console.WriteLine(e);
		 }
	}

	void Showup (string name)
	{
		mGameMsg [0] = P2L;
		mGameMsg [1] = CODE_SHOWUP;

	    // Synchronous
		string syncName = name + " (sync)";
		mAscii.GetBytes( syncName, 0, syncName.Length, mGameMsg, 2);
		mWelneriaSocket.Send(mGameMsg);

		ReceiveResponse();

		// Async response
		string asyncName = name + " (async)";
		mAscii.GetBytes( asyncName, 0, asyncName.Length, mGameMsg, 2);
		mWelneriaSocket.Send( mGameMsg);

		ReceiveAsyncResponse();
		System.Console.WriteLine( "\n");

		System.Console.WriteLine( "Thus the game enters its game loop...\n");
		// Here the game enters its game loop i.e. infinite loop.
		while (true)
		{
		}
	}
	public static void Main (string [] args)
	{
		try
		{
			WelneriaClient client = new WelneriaClient();
			client.ConnectWithWelneria( args[0], Convert.ToInt32( args[1])); // ip, port
			client.Showup( "Test Player");
		}
		catch (System.Net.Sockets.SocketException e)
		{
			System.Console.WriteLine("    " + e.ToString());
		}
	}
}
