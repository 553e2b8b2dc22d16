/*
 * Listens for TCP clients on one address and port in its own task thread. Initial creates and
 * starts a TcpListener, Loop polls for waiting clients and hands each accepted TcpClient to
 * OnClientAccepted, and Final stops the listener and raises the stopping and stopped notifications
 * around base.Final. StopServer, called from another thread, stops the listener under the same
 * monitor as Initial and Final before calling Stop, so the next Pending call fails and Loop ends.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class MyServer
	: MyTask
{
	public delegate void ServerNotification(MyServer s);
	public delegate void ClientAcceptedNotification(MyServer s, TcpClient client);

	//zdarzenia:
	//wywoywane w tasku serwera:
	ServerNotification f_OnThreadStart = null;
	ServerNotification f_OnThreadStopping = null;
	ServerNotification f_OnThreadStop = null;

	//wywoywane w tasku wywoujcym:
	ServerNotification f_OnServerStartRequest = null;
	ServerNotification f_OnServerStopRequest = null;
	ServerNotification f_OnServerStopped = null;

	ClientAcceptedNotification f_OnClientAccepted = null;

	protected IPAddress ipAddress;
	protected Int32 port;

	protected TcpListener tcpListener;

	protected override Boolean Initial(Object param)
	{
		bool lb = true;

		if (this.f_OnThreadStart != null)
			this.f_OnThreadStart(this);

		//-- blok krytyczny -----------------------------
		Monitor.Enter(this);
		try
		{
			// Creation happens under the monitor that StopServer and Final also take; a bind or
			// start failure makes Initial return false.
			tcpListener = new TcpListener(this.ipAddress, this.port);
			tcpListener.Start();
		}
		catch (Exception)
		{
			lb = false;
		}
		Monitor.Exit(this);

		return lb;
	}

	// Accepts waiting clients and hands each to OnClientAccepted, in the server's own thread; a
	// stopped listener ends the thread.
	protected override Boolean Loop(Object param)
	{
		TcpClient client = null;
		try
		{
			// Pending is checked first so AcceptTcpClient does not block; with nobody waiting the
			// loop sleeps 10 ms.
			if (tcpListener.Pending())
				client = tcpListener.AcceptTcpClient();
		}
		catch (Exception)
		{
			return false;
		}
		if (client == null)
		{
			Thread.Sleep(10);
			return true;
		}
		if (this.f_OnClientAccepted != null)
			this.f_OnClientAccepted(this, client);
		return true;
	}

	protected override void Final(Object param)
	{
		if (this.f_OnThreadStopping != null)
			this.f_OnThreadStopping(this);

		Monitor.Enter(this);
		// Stops the listener here too, covering a thread that ends without StopServer.
		if (tcpListener != null)
			tcpListener.Stop();
		Monitor.Exit(this);

		base.Final(param);

		if (this.f_OnThreadStop != null)
			this.f_OnThreadStop(this);
	}

	public MyServer(IPAddress anIp, Int32 aPort)
		: base()
	{
		this.ipAddress = anIp;
		this.port = aPort;
	}

	public void StartServer()
	{
		if (this.f_OnServerStartRequest != null)
			this.f_OnServerStartRequest(this);
		this.Start(null);
	}

	public void StopServer()
	{
		if (this.f_OnServerStopRequest != null)
			this.f_OnServerStopRequest(this);		

		//-- blok krytyczny -----------------------------
		Monitor.Enter(this);	
		if (tcpListener != null)
			tcpListener.Stop();
		Monitor.Exit(this);
		//-----------------------------------------------
		
		this.Stop();

		if (this.f_OnServerStopped != null)
			this.f_OnServerStopped(this);
	}

	public ServerNotification OnServerStartRequest { get { return this.f_OnServerStartRequest; } set { this.f_OnServerStartRequest = value; } }
	public ServerNotification OnServerStopRequest { get { return this.f_OnServerStopRequest; } set { this.f_OnServerStopRequest = value; } }
	public ServerNotification OnServerStopped { get { return this.f_OnServerStopped; } set { this.f_OnServerStopped = value; } }
	public ServerNotification OnThreadStart { get { return this.f_OnThreadStart; } set { this.f_OnThreadStart = value; } }
	public ServerNotification OnThreadStopping { get { return this.f_OnThreadStopping; } set { this.f_OnThreadStopping = value; } }
	public ServerNotification OnThreadStop { get { return this.f_OnThreadStop; } set { this.f_OnThreadStop = value; } }
	public ClientAcceptedNotification OnClientAccepted { get { return this.f_OnClientAccepted; } set { this.f_OnClientAccepted = value; } }
}
