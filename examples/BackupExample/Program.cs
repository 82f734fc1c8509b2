/*
 * Runs a backup and restore round trip in one process: it starts a Server as bob on a temporary
 * folder, writes alice's two files and her table of contents alice.xml, and has a TransferEngine
 * send them, with Program itself as the IClient listener. Main blocks on an AutoResetEvent after
 * each StartTransfer until SetSyncronizedClients reports "Transfer complete". After listing bob's
 * store it deletes letter.txt and alice.xml, calls GetToc, builds GNodes from alice.xml and starts
 * a second transfer to restore, then shuts everything down and removes the temporary folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Xml;
using ServerLib;

namespace BackupExample
{
	/// <summary>
	/// Alice backs up two files to bob's server, loses one with her table of contents, and gets both back.
	/// </summary>
	class Program : IClient
	{
		/// <summary>
		/// Set releases one WaitOne and resets itself, so one event serves both transfers, and a
		/// Set that comes before WaitOne is kept rather than lost.
		/// </summary>
		private AutoResetEvent complete = new AutoResetEvent( false );

		public void SetSyncronizedClients( int nClients, int nSyncronized, string sMessage )
		{
			Console.WriteLine( "[clients] " + nSyncronized + " of " + nClients + " synchronized: " + sMessage );
			// Matches the exact message text; if the engine never sends it, Main waits forever.
			if( sMessage == "Transfer complete" )
				complete.Set();
		}
		public void SetFiletransferStatus( int nTotal, int nDone, string sMessage )
		{
			Console.WriteLine( "[files] " + nDone + " of " + nTotal + ": " + sMessage );
		}
		public void StepFiletransferStatus( string sMessage )
		{
			Console.WriteLine( "[files] step: " + sMessage );
		}

		static void Main()
		{
			string root = Path.Combine( Path.GetTempPath(), "BackupExample-" + Guid.NewGuid() );
			// A trailing separator is added because every file path below is built by plain
			// concatenation.
			string aliceDir = Path.Combine( root, "alice" ) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory( aliceDir );

			Server server = new Server();
			server.SetBackupDir( Path.Combine( root, "bob" ) );
			server.StartServer( "bob", "bobs password" );

			File.WriteAllText( aliceDir + "letter.txt", "Dear Bob, keep this safe." );
			File.WriteAllText( aliceDir + "list.txt", "milk, eggs" );
			// Element names become the identifiers, and the sizes match the texts: "Dear Bob, keep
			// this safe." is 25 bytes and "milk, eggs" is 10.
			File.WriteAllText( aliceDir + "alice.xml", "<root>"
				+ "<letter Path=\"" + aliceDir + "letter.txt\" Size=\"25\" />"
				+ "<list Path=\"" + aliceDir + "list.txt\" Size=\"10\" /></root>" );

			Program program = new Program();
			TransferEngine.LocalDirectory = aliceDir;
			TransferEngine engine = new TransferEngine( program, "alice", "alices password" );
			engine.IsModified = true;
			engine.StartTransfer( new ArrayList() );
			// The first transfer gets an empty node list; the second gets the nodes to restore.
			program.complete.WaitOne();

			Console.WriteLine( "Bob's store for alice:" );
			foreach( string file in Directory.GetFiles( Path.Combine( root, "bob", "DOBACKUP_STORE_alice" ) ) )
				Console.WriteLine( "  " + Path.GetFileName( file ) + " (" + new FileInfo( file ).Length + " bytes)" );

			File.Delete( aliceDir + "letter.txt" );
			File.Delete( aliceDir + "alice.xml" );
			Console.WriteLine( "Table of contents fetched: " + engine.GetToc() );

			ArrayList nodes = new ArrayList();
			XmlDocument toc = new XmlDocument();
			// alice.xml was deleted just above, so this Load needs GetToc to have written it back
			// into aliceDir.
			toc.Load( aliceDir + "alice.xml" );
			// Each child of the root gives one GNode, so <letter Path=".../letter.txt"> gives
			// Identifier "letter" and that Path as its target.
			foreach( XmlElement element in toc.DocumentElement.ChildNodes )
			{
				ServerLib.Data.GNode node = new ServerLib.Data.GNode();
				node.Identifier = element.Name;
				node.Path = element.GetAttribute( "Path" );
				nodes.Add( node );
			}
			engine.StartTransfer( nodes );
			program.complete.WaitOne();
			Console.WriteLine( "Restored letter.txt: " + File.ReadAllText( aliceDir + "letter.txt" ) );

			// The engine is closed before the server it talks to, and the folder is removed last
			// with everything under it.
			engine.Close();
			server.CloseServer();
			Directory.Delete( root, true );
		}
	}
}
