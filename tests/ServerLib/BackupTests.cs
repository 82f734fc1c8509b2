using System;
using System.Collections;
using System.IO;
using System.Threading;
using ServerLib;
using Xunit;

namespace Tests.ServerLib
{
	/// <summary>
	/// Plays the calling program: records what the engine reports and signals each completed transfer.
	/// </summary>
	public class Listener : IClient
	{
		public ArrayList Messages = ArrayList.Synchronized( new ArrayList() );
		public int Clients = -1;
		public AutoResetEvent Complete = new AutoResetEvent( false );
		public void SetSyncronizedClients( int nClients, int nSyncronized, string sMessage )
		{
			Clients = nClients;
			Messages.Add( sMessage );
			if( sMessage == "Transfer complete" )
				Complete.Set();
		}
		public void SetFiletransferStatus( int nTotal, int nDone, string sMessage ) { Messages.Add( sMessage ); }
		public void StepFiletransferStatus( string sMessage ) { Messages.Add( sMessage ); }
	}

	[Collection( "ServerLib" )]
	public class BackupTests : IDisposable
	{
		protected string m_sDir = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() ) + Path.DirectorySeparatorChar;
		protected Server m_pServer = new Server();
		protected Listener m_pListener = new Listener();

		public BackupTests()
		{
			Directory.CreateDirectory( m_sDir );
			TransferEngine.LocalDirectory = m_sDir;
			m_pServer.SetBackupDir( m_sDir );
			m_pServer.StartServer( "bob", "bobs password" );
		}

		public void Dispose()
		{
			m_pServer.CloseServer();
			Directory.Delete( m_sDir, true );
		}

		protected string Store( string sName )
		{
			return Path.Combine( m_sDir, "DOBACKUP_STORE_alice", sName );
		}

		protected string WriteToc( params string[] asEntries )
		{
			string sToc = "<root>" + string.Join( "", asEntries ) + "</root>";
			File.WriteAllText( m_sDir + "alice.xml", sToc );
			return sToc;
		}

		protected string Entry( string sName, string sText )
		{
			string sPath = m_sDir + sName + ".txt";
			File.WriteAllText( sPath, sText );
			return "<" + sName + " Path=\"" + sPath + "\" Size=\"" + sText.Length + "\" />";
		}

		protected void Transfer( TransferEngine pEngine, ArrayList paNodes )
		{
			Assert.True( pEngine.StartTransfer( paNodes ) );
			Assert.True( m_pListener.Complete.WaitOne( 30000 ), string.Join( "|", m_pListener.Messages.ToArray() ) );
		}

		[Fact]
		public void BacksUpTheTocAndItsFilesEncryptedToThePartner()
		{
			WriteToc( Entry( "notes", "plain notes" ), Entry( "diary", "dear diary" ) );
			var pEngine = new TransferEngine( m_pListener, "alice", "secret" );
			try
			{
				pEngine.IsModified = true;
				Transfer( pEngine, new ArrayList() );
				Assert.Equal( 1, pEngine.AssociatedClients );
				Assert.True( pEngine.IsSyncronized );
				Assert.NotEqual( "plain notes", File.ReadAllText( Store( "notes" ) ) );
				Assert.NotEqual( "dear diary", File.ReadAllText( Store( "diary" ) ) );
				Assert.True( File.Exists( Store( "alice" ) ) );
			}
			finally
			{
				pEngine.Close();
			}
		}
	}
}
