// Stand-in for the FTP server library that ServerLib.Server uses and this repository does not hold:
// a small working FTP server on the loopback address with only the members that Server calls.
// It accepts any login and answers USER, PASS, TYPE, PASV, STOR, RETR, SIZE, DELE and QUIT.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Assemblies.Ftp
{
	public class FtpServer
	{
		public delegate void ConnectionHandler( int nId );
		public event ConnectionHandler NewConnection;
		public static string BackupDir;

		private FileSystem.StandardFileSystemClassFactory m_pFileSystem;
		private TcpListener m_pListener;
		private ArrayList m_paClients = new ArrayList();
		private int m_nLastId;

		public FtpServer( FileSystem.StandardFileSystemClassFactory pFileSystem )
		{
			m_pFileSystem = pFileSystem;
		}

		public void Start( int nPort )
		{
			m_pListener = new TcpListener( IPAddress.Loopback, nPort );
			m_pListener.Server.SetSocketOption( SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true );
			m_pListener.Start();
			new Thread( new ThreadStart( Listen ) ) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			m_pListener.Stop();
			lock( m_paClients )
			{
				foreach( TcpClient pClient in m_paClients )
					pClient.Close();
				m_paClients.Clear();
			}
		}

		private void Listen()
		{
			try
			{
				while( true )
				{
					TcpClient pClient = m_pListener.AcceptTcpClient();
					int nId = Interlocked.Increment( ref m_nLastId );
					lock( m_paClients )
						m_paClients.Add( pClient );
					if( NewConnection != null )
						NewConnection( nId );
					new Thread( delegate() { Serve( nId, pClient ); } ) { IsBackground = true }.Start();
				}
			}
			catch( SocketException )
			{
				// Stop closed the listener.
			}
			catch( ObjectDisposedException )
			{
			}
		}

		private void Serve( int nId, TcpClient pClient )
		{
			TcpListener pPassive = null;
			string sStore = null;
			try
			{
				NetworkStream pStream = pClient.GetStream();
				StreamReader pReader = new StreamReader( pStream, Encoding.ASCII );
				StreamWriter pWriter = new StreamWriter( pStream, Encoding.ASCII ) { AutoFlush = true, NewLine = "\r\n" };
				pWriter.WriteLine( "220 Ready" );
				string sLine;
				while( ( sLine = pReader.ReadLine() ) != null )
				{
					FtpServerMessageHandler.Raise( nId, sLine );
					int nSpace = sLine.IndexOf( ' ' );
					string sCommand = ( nSpace < 0 ? sLine : sLine.Substring( 0, nSpace ) ).ToUpperInvariant();
					string sArgument = nSpace < 0 ? "" : sLine.Substring( nSpace + 1 );
					string sPath = sStore == null ? null : Path.Combine( sStore, Path.GetFileName( sArgument ) );
					switch( sCommand )
					{
						case "USER":
							sStore = m_pFileSystem.GetStoreDirectory( sArgument );
							pWriter.WriteLine( "331 Password required" );
							break;
						case "PASS":
							pWriter.WriteLine( "230 Logged in" );
							break;
						case "TYPE":
							pWriter.WriteLine( "200 Type set" );
							break;
						case "PASV":
							pPassive = new TcpListener( IPAddress.Loopback, 0 );
							pPassive.Start();
							int nPort = ( (IPEndPoint)pPassive.LocalEndpoint ).Port;
							pWriter.WriteLine( "227 Entering Passive Mode (127,0,0,1," + ( nPort / 256 ) + "," + ( nPort % 256 ) + ")" );
							break;
						case "STOR":
							pWriter.WriteLine( "150 Receiving" );
							using( TcpClient pData = pPassive.AcceptTcpClient() )
							using( FileStream pFile = File.Create( sPath ) )
								pData.GetStream().CopyTo( pFile );
							pPassive.Stop();
							pWriter.WriteLine( "226 Stored" );
							break;
						case "RETR":
							byte[] abData = null;
							if( File.Exists( sPath ) )
								abData = File.ReadAllBytes( sPath );
							else if( sArgument == "remotetoc.xml" )
								abData = Encoding.UTF8.GetBytes( Listing( sStore ) );
							if( abData == null )
							{
								pPassive.Stop();
								pWriter.WriteLine( "550 No such file" );
								break;
							}
							pWriter.WriteLine( "150 Sending" );
							using( TcpClient pData = pPassive.AcceptTcpClient() )
								pData.GetStream().Write( abData, 0, abData.Length );
							pPassive.Stop();
							pWriter.WriteLine( "226 Sent" );
							break;
						case "SIZE":
							pWriter.WriteLine( File.Exists( sPath ) ? "213 " + new FileInfo( sPath ).Length : "550 No such file" );
							break;
						case "DELE":
							if( File.Exists( sPath ) )
							{
								File.Delete( sPath );
								pWriter.WriteLine( "250 Deleted" );
							}
							else
								pWriter.WriteLine( "550 No such file" );
							break;
						case "QUIT":
							pWriter.WriteLine( "221 Bye" );
							return;
						default:
							pWriter.WriteLine( "502 Not implemented" );
							break;
					}
				}
			}
			catch( Exception )
			{
				// The connection was lost or the server stopped.
			}
			finally
			{
				if( pPassive != null )
					pPassive.Stop();
				lock( m_paClients )
					m_paClients.Remove( pClient );
				pClient.Close();
			}
		}

		/// <summary>
		/// The user's store as XML: a root element holding one empty element per stored file.
		/// </summary>
		private static string Listing( string sStore )
		{
			StringBuilder pXml = new StringBuilder( "<root>" );
			foreach( string sFile in Directory.GetFiles( sStore ) )
				pXml.Append( "<" + Path.GetFileName( sFile ) + " />" );
			return pXml.Append( "</root>" ).ToString();
		}
	}

	public class FtpServerMessageHandler
	{
		public delegate void MessageEventHandler( int nId, string sMessage );
		public static event MessageEventHandler Message;

		internal static void Raise( int nId, string sMessage )
		{
			MessageEventHandler pHandler = Message;
			if( pHandler != null )
				pHandler( nId, sMessage );
		}
	}

	public class UserData
	{
		private static UserData s_pInstance = new UserData();
		public string LocalUserName;

		public static UserData Get()
		{
			return s_pInstance;
		}
	}
}

namespace Assemblies.Ftp.FileSystem
{
	public class StandardFileSystemClassFactory
	{
		/// <summary>
		/// The folder that keeps sUser's backup: BackupDir/DOBACKUP_STORE_(user), created on first use.
		/// </summary>
		internal string GetStoreDirectory( string sUser )
		{
			return Directory.CreateDirectory( Path.Combine( FtpServer.BackupDir, "DOBACKUP_STORE_" + sUser ) ).FullName;
		}
	}
}
