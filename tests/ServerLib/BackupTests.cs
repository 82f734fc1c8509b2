/*
 * Drives the ServerLib backup engine end to end against a real Server. The server runs as "bob"
 * and stores into a temp folder, while alice's folder holds a table of contents, alice.xml, naming
 * the files to send. Listener stands in for the calling program: it records every status message
 * and sets Complete when "Transfer complete" arrives. Transfer waits on that signal. Tests then
 * inspect bob's store folder for encrypted copies, deletions and restores, and also cover
 * failures, throwing callbacks, partner registration and the raw FtpClient. The Collection
 * attribute stops these tests from running in parallel, as they share the static LocalDirectory
 * and a static registry.
 */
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
		/// <summary>
		/// Synchronized because messages arrive while the test thread blocks on Complete and later
		/// reads the list.
		/// </summary>
		public ArrayList Messages = ArrayList.Synchronized( new ArrayList() );
		/// <summary>
		/// Stays -1 until SetSyncronizedClients is called, so a test can tell the call happened.
		/// </summary>
		public int Clients = -1;
		public AutoResetEvent Complete = new AutoResetEvent( false );
		/// <summary>
		/// Lets a test act mid-transfer, for example closing the server, throwing or removing a
		/// partner.
		/// </summary>
		public Action<string> OnMessage = s => { };
		public void SetSyncronizedClients( int nClients, int nSyncronized, string sMessage )
		{
			Clients = nClients;
			StepFiletransferStatus( sMessage );
			// Only this exact text signals completion; every other call just logs the message.
			if( sMessage == "Transfer complete" )
				Complete.Set();
		}
		public void SetFiletransferStatus( int nTotal, int nDone, string sMessage ) { StepFiletransferStatus( sMessage ); }
		/// <summary>
		/// The message is logged before the hook runs, so a hook that throws still leaves it
		/// recorded.
		/// </summary>
		public void StepFiletransferStatus( string sMessage ) { Messages.Add( sMessage ); OnMessage( sMessage ); }
	}

	[Collection( "ServerLib" )]
	public class BackupTests : IDisposable
	{
		// Alice backs up from her folder to bob's server, whose store lies in a folder of its own.
		string m_sRoot = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		/// <summary>
		/// Ends with a separator because WriteToc and Entry append file names by plain
		/// concatenation.
		/// </summary>
		string m_sDir;
		Server m_pServer = new Server();
		Listener m_pListener = new Listener();

		/// <summary>
		/// xUnit builds a new instance per test, so each test gets its own folders and server and
		/// Dispose tears them down.
		/// </summary>
		public BackupTests()
		{
			m_sDir = Path.Combine( m_sRoot, "alice" ) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory( m_sDir );
			TransferEngine.LocalDirectory = m_sDir;
			m_pServer.SetBackupDir( Path.Combine( m_sRoot, "bob" ) );
			m_pServer.StartServer( "bob", "bobs password" );
		}

		public void Dispose()
		{
			// Some tests close the server themselves, so this relies on a second CloseServer not
			// throwing.
			m_pServer.CloseServer();
			Directory.Delete( m_sRoot, true );
		}

		string Store( string sName )
		{
			// The store folder is named after the sender. File entries are stored under their
			// element names without ".txt", and the table of contents under "alice".
			return Path.Combine( m_sRoot, "bob", "DOBACKUP_STORE_alice", sName );
		}

		string WriteToc( params string[] asEntries )
		{
			// Each entry is an element named by its identifier, with Path and Size attributes,
			// under one root.
			string sToc = "<root>" + string.Join( "", asEntries ) + "</root>";
			File.WriteAllText( m_sDir + "alice.xml", sToc );
			return sToc;
		}

		string Entry( string sName, string sText )
		{
			string sPath = m_sDir + sName + ".txt";
			File.WriteAllText( sPath, sText );
			// Size is the character count, for example 11 for "plain notes"; for these ASCII texts
			// that equals the byte count.
			return "<" + sName + " Path=\"" + sPath + "\" Size=\"" + sText.Length + "\" />";
		}

		void Transfer( TransferEngine pEngine, ArrayList paNodes )
		{
			Assert.True( pEngine.StartTransfer( paNodes ) );
			// Waits up to 30 seconds; on timeout the recorded messages joined by "|" become the
			// failure text.
			if( !m_pListener.Complete.WaitOne( 30000 ) )
			{
				// A failed transfer would retry for 20 minutes: stop the engine first.
				pEngine.Close();
				Assert.Fail( string.Join( "|", m_pListener.Messages.ToArray() ) );
			}
		}

		TransferEngine BackUp()
		{
			var pEngine = new TransferEngine( m_pListener, "alice", "secret" );
			// An empty node list means a backup pass rather than a restore, and IsModified makes
			// the pass upload.
			pEngine.IsModified = true;
			Transfer( pEngine, new ArrayList() );
			return pEngine;
		}

		[Fact]
		public void BacksUpTheTocAndItsFilesEncryptedToThePartner()
		{
			string sToc = WriteToc( Entry( "notes", "plain notes" ), Entry( "diary", "dear diary" ) );
			var pEngine = BackUp();
			try
			{
				Assert.Equal( 1, pEngine.AssociatedClients );
				Assert.True( pEngine.IsSyncronized );
				// The stored copies differ from the plain text, so files and the table of contents
				// are written encrypted.
				Assert.NotEqual( "plain notes", File.ReadAllText( Store( "notes" ) ) );
				Assert.NotEqual( "dear diary", File.ReadAllText( Store( "diary" ) ) );
				Assert.NotEqual( sToc, File.ReadAllText( Store( "alice" ) ) );
			}
			finally
			{
				pEngine.Close();
			}
		}

		[Fact]
		public void ReportsMissingFilesSkipsEmptyOnesAndSendsTheRest()
		{
			// "gone" is listed but never written, and "empty" has Size 0.
			WriteToc( "<gone Path=\"" + m_sDir + "gone.txt\" Size=\"4\" />", Entry( "empty", "" ), Entry( "notes", "plain notes" ) );
			var pEngine = BackUp();
			pEngine.Close();
			Assert.Contains( m_pListener.Messages.ToArray(), m => ( (string)m ).StartsWith( "File not found: " ) && ( (string)m ).EndsWith( "gone.txt" ) );
			Assert.False( File.Exists( Store( "empty" ) ) );
			Assert.True( File.Exists( Store( "notes" ) ) );
		}

		[Fact]
		public void DeletesFromThePartnerWhatLeftTheToc()
		{
			WriteToc( Entry( "notes", "plain notes" ), Entry( "diary", "dear diary" ) );
			var pEngine = BackUp();
			try
			{
				// After a pass with a table of contents that no longer lists notes, bob's copy of
				// notes must be deleted.
				WriteToc( Entry( "diary", "dear diary" ) );
				pEngine.IsModified = true;
				Transfer( pEngine, new ArrayList() );
				Assert.False( File.Exists( Store( "notes" ) ) );
				Assert.True( File.Exists( Store( "diary" ) ) );
			}
			finally
			{
				pEngine.Close();
			}
		}

		[Fact]
		public void FetchesTheTocBackAndRestoresFilesIntoNewFolders()
		{
			string sToc = WriteToc( Entry( "notes", "plain notes" ), Entry( "diary", "dear diary" ) );
			var pEngine = BackUp();
			try
			{
				// With the local copy gone, GetToc must fetch and decrypt it from bob and
				// reproduce the original text exactly.
				File.Delete( m_sDir + "alice.xml" );
				Assert.True( pEngine.GetToc() );
				Assert.Equal( sToc, File.ReadAllText( m_sDir + "alice.xml" ) );

				string sRestored = Path.Combine( m_sDir, "restored", "deeper", "notes.txt" );
				// A node with an identifier and a target path asks for a restore, into folders
				// that do not exist yet.
				var paNodes = new ArrayList() { new global::ServerLib.Data.GNode() { Identifier = "notes", Path = sRestored } };
				Transfer( pEngine, paNodes );
				Assert.Equal( "plain notes", File.ReadAllText( sRestored ) );
				Assert.Contains( "File downloaded: " + sRestored, m_pListener.Messages.ToArray() );
				// Each node is removed from the list once it is restored.
				Assert.Empty( paNodes );
			}
			finally
			{
				pEngine.Close();
			}
		}

		[Fact]
		public void FailuresFailTheTransferAndKeepThePartnersFiles()
		{
			WriteToc( Entry( "notes", "plain notes" ) );
			BackUp().Close();
			// Talks to one partner directly; StartTransfer returns its result instead of
			// signalling Complete.
			var pClient = new TransferClient( m_pListener, "alice", "secret", "bob" );
			Assert.True( pClient.CanTransfer() );
			// A malformed table of contents fails the transfer and must leave bob's stored files
			// in place.
			File.WriteAllText( m_sDir + "alice.xml", "<root><notes" );
			Assert.False( pClient.StartTransfer( new ArrayList() ) );
			Assert.True( File.Exists( Store( "notes" ) ) );
			Assert.True( pClient.CanTransfer() );
			File.Delete( Store( "alice" ) );
			Assert.False( pClient.GetToc( true ) );
			WriteToc( Entry( "notes", "plain notes" ), Entry( "diary", "dear diary" ) );
			// Closing the server on the first upload cuts the transfer off midway, so it fails and
			// the pair is not synchronized.
			m_pListener.OnMessage = s => { if( s.StartsWith( "File uploaded" ) ) m_pServer.CloseServer(); };
			Assert.False( pClient.StartTransfer( new ArrayList() ) );
			Assert.False( pClient.IsSyncronized );
		}

		[Fact]
		public void TheWorkerGoesOnAfterAPassThatThrows()
		{
			WriteToc( Entry( "notes", "plain notes" ) );
			int nThrows = 1;
			// Only the first matching message throws; afterwards nThrows is no longer above zero.
			m_pListener.OnMessage = s => { if( s.StartsWith( "Remote backup" ) && nThrows-- > 0 ) throw new IOException( s ); };
			var pEngine = new TransferEngine( m_pListener, "alice", "secret" );
			try
			{
				pEngine.IsModified = true;
				Assert.True( pEngine.StartTransfer( new ArrayList() ) );
				Assert.True( SpinWait.SpinUntil( () => nThrows == 0, 30000 ) );
				// A second pass that completes shows the worker kept running after the throw.
				Transfer( pEngine, new ArrayList() );
			}
			finally
			{
				pEngine.Close();
			}
		}

		[Fact]
		public void APartnerRemovedDuringAPassLeavesTheWorkerRunning()
		{
			WriteToc( Entry( "notes", "plain notes" ) );
			var pEngine = new TransferEngine( m_pListener, "alice", "secret" );
			// Removes the only partner from inside the pass; the pass must still finish, leaving
			// no partner.
			m_pListener.OnMessage = s => { if( s.StartsWith( "Remote backup" ) ) pEngine.RemoveUser( "bob" ); };
			pEngine.IsModified = true;
			Transfer( pEngine, new ArrayList() );
			pEngine.Close();
			Assert.Equal( 0, pEngine.AssociatedClients );
		}

		[Fact]
		public void PairsOnlyWithRegisteredPartners()
		{
			// Reads the private static map from user to address; clearing it leaves no partner
			// registered, so the engine finds none.
			var pRegistry = (Hashtable)typeof( global::ServerLib.localhost.iBackup_Authen ).GetField( "s_pmapUserToAddress",
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static ).GetValue( null );
			pRegistry.Clear();
			var pEngine = new TransferEngine( m_pListener, "alice", "secret" );
			try
			{
				Assert.Equal( 0, pEngine.AssociatedClients );
				Assert.False( pEngine.StartTransfer( new ArrayList() ) );
				new global::ServerLib.localhost.iBackup_Authen().RegisterClient( "bob", "bobs password" );
				// Once bob registers, pairing succeeds and reports one client.
				Assert.True( pEngine.SetupUserPairs() );
				Assert.Equal( 1, m_pListener.Clients );
				pEngine.RemoveUser( "bob" );
				Assert.Equal( 0, pEngine.AssociatedClients );
				pEngine.IsModified = true;
				Assert.True( pEngine.IsModified );
				// Reading IsModified returns true once and then resets it to false.
				Assert.False( pEngine.IsModified );
			}
			finally
			{
				pEngine.Close();
			}
		}

		[Fact]
		public void SettingUpPairsDeletesTheStoresOfFormerPartners()
		{
			// Constructing the engine keeps the store of bob, who is a partner, and deletes the
			// one of carol, who is not.
			Directory.CreateDirectory( m_sDir + "DOBACKUP_STORE_bob" );
			Directory.CreateDirectory( m_sDir + "DOBACKUP_STORE_carol" );
			new TransferEngine( m_pListener, "alice", "secret" ).Close();
			Assert.True( Directory.Exists( m_sDir + "DOBACKUP_STORE_bob" ) );
			Assert.False( Directory.Exists( m_sDir + "DOBACKUP_STORE_carol" ) );
		}

		[Fact]
		public void ServerServesTheStoreUntilClosedAndFtpClientThrowsOnRefusals()
		{
			string sAddress = new global::ServerLib.localhost.iBackup_Authen().GetRemoteIP( "alice", "secret", "bob" );
			// The port comes from the "ftpport" app setting.
			int nPort = int.Parse( System.Configuration.ConfigurationManager.AppSettings[ "ftpport" ] );
			File.WriteAllText( m_sDir + "x.txt", "x" );
			var pClient = new FtpClient( sAddress, "alice", "token", 5, nPort );
			// Gives the client the same key the engine uses, so it uploads and downloads in the
			// same encrypted form.
			pClient.setCryptoKey( "secret" );
			pClient.Login();
			pClient.BinaryMode = true;
			pClient.Upload( m_sDir + "x.txt", "x" );
			// The remote size matches the stored, encrypted file, not the one-byte source.
			Assert.Equal( new FileInfo( Store( "x" ) ).Length, pClient.GetFileSize( "x" ) );
			Assert.Throws<IOException>( () => pClient.GetFileSize( "none" ) );
			// Refusals surface as IOException, and a failed download leaves no local file.
			Assert.Throws<IOException>( () => pClient.Download( "none", m_sDir + "none.txt" ) );
			Assert.False( File.Exists( m_sDir + "none.txt" ) );
			pClient.DeleteFile( "x" );
			Assert.False( File.Exists( Store( "x" ) ) );
			pClient.Close();
			// Closing twice must not throw.
			pClient.Close();
			m_pServer.CloseServer();
			// Once the server is closed, connecting fails with a socket error.
			Assert.ThrowsAny<System.Net.Sockets.SocketException>( () => new FtpClient( sAddress, "alice", "token", 5, nPort ).Login() );
		}
	}
}
