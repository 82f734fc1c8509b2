using System;
using System.Collections;
using System.Threading;
using System.IO;

namespace ServerLib
{
	public class TransferEngine
	{
		private string localUser, localPassword;
		private static string localDirectory;
		private ArrayList transferClients;
		private ArrayList downloadNodes;
		private bool bRunning;
		private bool bRestart;
		private Timer timer;
		private IClient clientListener;
		private localhost.UserDetailsDS userDetailsDS;
		private static EventWaitHandle ewh;
		private Thread thread;
		private int backupVersion;
		private bool isModified;
		public int BackupVersion
		{
			get{ return backupVersion; }
		}
		public static string LocalDirectory
		{
			get{ return localDirectory; }
			set{ localDirectory = value; }
		}
		public bool IsModified
		{
			// Reading this flag consumes it: the getter returns the current value and clears it,
			// so a second read returns false until it is set again.
			get 
			{ 
				bool b = isModified;
				isModified = false;
				return b; 
			}
			set
			{
				isModified = value;
			}
		}
		public bool IsSyncronized
		{
			get
			{
				foreach( TransferClient tc in transferClients )
				{
					if( ! tc.IsSyncronized )
						return false;
				}
				return true;
			}
		}
		public int AssociatedClients
		{
			get
			{
				return transferClients.Count;
			}
		}
		public int MaxRedundancy
		{
			get
			{
				if( userDetailsDS != null )
					return userDetailsDS.UserDetails[0].BackupRedundancy;
				else
					return 0;
			}
		}
		public long MaxBackupSize
		{
			get
			{
				if( userDetailsDS != null )
					return userDetailsDS.UserDetails[0].BackupSize;
				else
					return 0;
			}
		}

		public TransferEngine(IClient clientListener, string localUser, string localPassword )
		{
			this.localUser = localUser;
			this.localPassword = localPassword;
			this.clientListener = clientListener;

			transferClients = new ArrayList();

			bRunning = false;
			IsModified = false;

			SetupUserPairs();

			// With AutoReset, each Set releases a single WaitOne and then the event resets, so one
			// call triggers one run of the worker loop.
			ewh = new EventWaitHandle( false, EventResetMode.AutoReset );
			thread = new Thread( new ThreadStart( ThreadProc ) );
			thread.Priority = ThreadPriority.BelowNormal;
			thread.Start();
		}



		private void TimerCheckUserPairs( object o )
		{
			if( AssociatedClients == 0 )
				SetupUserPairs();
		}



		private void GetUserDetails()
		{
			localhost.iBackup_Authen authen = new ServerLib.localhost.iBackup_Authen();
			userDetailsDS = authen.GetUserDetails( localUser, localPassword );		
		}



		public bool SetupUserPairs()
		{
			// Get list of paired usernames from the Web server
			localhost.iBackup_Authen authen = new ServerLib.localhost.iBackup_Authen();
			localhost.PairedUsers pairedUsersDS = authen.GetPairedUsers( localUser, localPassword );

			GetUserDetails();

			if( pairedUsersDS == null || pairedUsersDS.sp_GetUserPairs.Count == 0 )
			{
				transferClients = new ArrayList();
				// setup a timer to retry later, so the pairing is picked up once partners become available
				// This is a one-shot timer because its period is Timeout.Infinite. It fires once
				// after 1,000,000 ms, about 16.7 minutes, and only retries setup if there are
				// still no clients.
				timer = new Timer( new TimerCallback( TimerCheckUserPairs ), null, 1000000, Timeout.Infinite );
				return false;
			}


			// setup transferClients list
			TransferClient tfr;
			foreach( localhost.PairedUsers.sp_GetUserPairsRow pu in pairedUsersDS.sp_GetUserPairs )
			{
				tfr = GetClient( pu.UserName );
				// The server reports the sync state as an integer, and only 1 counts as
				// synchronized.
				tfr.IsSyncronized = pu.Syncronized == 1;
				// The engine keeps the highest backup version reported by any partner.
				backupVersion = Math.Max( backupVersion, pu.BackupVersion );
			}

			DeleteLocalBackups();

			clientListener.SetSyncronizedClients( transferClients.Count, GetNumberOfSyncronizedClients(), "" );
			return true;
		}



		public void RemoveUser( string username )
		{
			foreach( TransferClient tc in transferClients )
			{
				if( tc.RemoteUser == username )
				{
					// The list is replaced, not changed, so an enumeration in progress, such as the
					// worker's, goes on over the old one.
					ArrayList clients = new ArrayList( transferClients );
					clients.Remove( tc );
					transferClients = clients;
					return;
				}
			}
		}



		private void DeleteLocalBackups()
		{
			localhost.iBackup_Authen authen = new ServerLib.localhost.iBackup_Authen();
			localhost.PairedUsers pairedUsersDS = authen.GetPairedUsers( localUser, localPassword );

			// get a list of existing backup directories in the TransferEngine.LocalDirectory
			if( pairedUsersDS != null )
			{
				string[] directories = Directory.GetDirectories( LocalDirectory );
				string username;
				bool isActivePartner;

				foreach( string directory in directories )
				{
					// find DOBACKUP_STORE_(username) directories and delete those which are no longer user partners

					username = directory.Substring(directory.LastIndexOf(Path.DirectorySeparatorChar)+1);
					if( username.StartsWith( "DOBACKUP_STORE_" ) )
					{
						isActivePartner = true;
						foreach( localhost.PairedUsers.sp_GetUserPairsRow prUser in pairedUsersDS.sp_GetUserPairs )		// check all active user pairs
						{
							if( username.EndsWith( prUser.UserName ) )
								isActivePartner = false;
						}

						if( isActivePartner )
							Directory.Delete( directory, true );
					}
				}
			}
		}


		public bool GetToc()
		{
			foreach( TransferClient tc in transferClients )
			{
				// This returns on the first synchronized client whose GetToc succeeds, and
				// unsynchronized clients are skipped.
				if( tc.IsSyncronized && tc.GetToc( true ) ) 
					return true;
			}
			return false;
		}

		public bool StartTransfer( ArrayList downloadNodes )
		{
			// Start transferring data from all PairedUsers.  Any new data uploaded during 
			// the transfer backlog will be caught during the next run.

			if( transferClients.Count == 0 && ! SetupUserPairs() )
			{
				return false;
			}

			foreach( TransferClient tc in transferClients )
			{
				// Running transfers are stopped before downloadNodes is replaced and the worker is
				// signalled.
				tc.StopTransfer();
			}

			this.downloadNodes = downloadNodes;

			// All clients are marked unsynchronized both on the server and locally, so that the
			// next run pushes to every partner.
			if( IsModified )
			{
				localhost.iBackup_Authen authen = new ServerLib.localhost.iBackup_Authen();
				authen.SetBackupUnsyncronized( localUser, localPassword );

				foreach( TransferClient tc in transferClients )
					tc.IsSyncronized = false;
			}

			bRestart = true;
			ewh.Set();

			return true;
		}



		public void Close()
		{
			bRunning = false;
			if( timer != null )
				timer.Dispose();
			foreach( TransferClient tc in transferClients )
			{
				tc.StopTransfer();
			}
			ewh.Set();

			// This gives the worker one second to leave its loop after the event is set, before it
			// is aborted.
			Thread.Sleep( 1000 );
			thread.Abort();
		}



		/// <summary>
		/// An existing client is reused for a remote user, so repeated setups never create
		/// duplicates.
		/// </summary>
		private TransferClient GetClient( string remoteUser )
		{
			TransferClient tfr;
			foreach( TransferClient tfri in transferClients )
			{
				if( tfri.RemoteUser == remoteUser )
				{
					return tfri;
				}
			}

			tfr = new TransferClient( clientListener, localUser, localPassword, remoteUser);
			ArrayList clients = new ArrayList( transferClients );
			clients.Add( tfr );
			transferClients = clients;
			return tfr;
		}



		private int GetNumberOfSyncronizedClients()
		{
			int rtn = 0;

			foreach( TransferClient tc in transferClients )
			{
				if( tc.IsSyncronized )			rtn++;
			}

			return rtn;
		}



		private void ThreadProc()
		{
			try
			{
				bRunning = true;
				while( bRunning )
				{
					ewh.WaitOne();	// signals transfer to take place

					// This is cleared right after waking, so only a StartTransfer call made during
					// this run can cut a later retry wait short.
					bRestart = false;
					if( ! bRunning )
						return;

					bool isFinished = false;
					clientListener.SetSyncronizedClients( transferClients.Count, GetNumberOfSyncronizedClients(), "Initializing transfer engine");

					// Passes repeat until every client reports success and downloadNodes is empty.
					// A pass in which any transfer fails leads to the timed wait and then another
					// pass.
					while( bRunning && (!isFinished || downloadNodes.Count > 0 ))
					{
						isFinished = true;

						// A pass that throws counts as failed, so the worker waits and tries again.
						try
						{
							foreach( TransferClient tc in transferClients )
							{
								if( ! tc.IsSyncronized || downloadNodes.Count > 0 )
								{
									if( bRunning )
									{
										if( ! tc.StartTransfer( downloadNodes ) )
										{
											isFinished = false;
										}
										else
										{
											clientListener.SetSyncronizedClients( transferClients.Count, GetNumberOfSyncronizedClients(), "Remote backup on " +tc.RemoteUser+ " updated" );
										}
									}
								}
							}
						}
						catch( Exception )
						{
							isFinished = false;
						}

						if( !isFinished )
						// wait 20 minutes, or until the user cancels the TransferEngine or forces a restart
						{
							// The wait is 20*60 one-second sleeps, which is 1200 s or 20 minutes.
							// Checking the flags every second lets Close or StartTransfer end the
							// wait within about a second.
							for( int i=0; i<20*60 && bRunning && !bRestart; i++ )
								Thread.Sleep( 1000 );

							if( bRestart )
								clientListener.SetSyncronizedClients( transferClients.Count, GetNumberOfSyncronizedClients(), "Initializing transfer engine");

							bRestart = false;
						}
					}

					if( bRunning )
						clientListener.SetSyncronizedClients( transferClients.Count, GetNumberOfSyncronizedClients(), "Transfer complete" );

				}
			}
			catch
			{
			}
		}

	}
}
