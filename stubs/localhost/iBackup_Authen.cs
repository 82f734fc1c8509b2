// Stand-in for the authentication web service (web reference localhost.iBackup_Authen) and its
// generated proxy. It is a sign-in and pairing server, not rebuilt: this in-process stand-in keeps
// its state in static fields, shared by every instance as the one service is shared by every
// client. It accepts any user and password, and pairs every registered user with all the others.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Net;

namespace ServerLib.localhost
{
	public class iBackup_Authen
	{
		private static Hashtable s_pmapUserToAddress = new Hashtable();
		private static Hashtable s_pmapPairToToken = new Hashtable();
		private static Hashtable s_pmapPairToSyncronized = new Hashtable();
		private static Hashtable s_pmapPairToVersion = new Hashtable();

		public void RegisterClient( string sUser, string sPassword )
		{
			lock( s_pmapUserToAddress )
				s_pmapUserToAddress[ sUser ] = IPAddress.Loopback.ToString();
		}

		public string GetRemoteIP( string sUser, string sPassword, string sRemoteUser )
		{
			lock( s_pmapUserToAddress )
				return (string)s_pmapUserToAddress[ sRemoteUser ];
		}

		public void AddToken( string sUser, string sPassword, string sRemoteUser, string sToken )
		{
			lock( s_pmapUserToAddress )
				s_pmapPairToToken[ sUser + "/" + sRemoteUser ] = sToken;
		}

		public PairedUsers GetPairedUsers( string sUser, string sPassword )
		{
			PairedUsers pPairs = new PairedUsers();
			lock( s_pmapUserToAddress )
			{
				foreach( string sPartner in s_pmapUserToAddress.Keys )
				{
					if( sPartner == sUser )
						continue;
					PairedUsers.sp_GetUserPairsRow pRow = new PairedUsers.sp_GetUserPairsRow();
					pRow.UserName = sPartner;
					pRow.Syncronized = s_pmapPairToSyncronized[ sUser + "/" + sPartner ] != null ? 1 : 0;
					pRow.BackupVersion = Convert.ToInt32( s_pmapPairToVersion[ sUser + "/" + sPartner ] );
					pPairs.sp_GetUserPairs.Add( pRow );
				}
			}
			return pPairs;
		}

		public void SyncronizeRemoteBackup( string sUser, string sPassword, string sRemoteUser )
		{
			lock( s_pmapUserToAddress )
			{
				s_pmapPairToSyncronized[ sUser + "/" + sRemoteUser ] = true;
				s_pmapPairToVersion[ sUser + "/" + sRemoteUser ] = Convert.ToInt32( s_pmapPairToVersion[ sUser + "/" + sRemoteUser ] ) + 1;
			}
		}

		public void SetBackupUnsyncronized( string sUser, string sPassword )
		{
			lock( s_pmapUserToAddress )
			{
				foreach( string sPartner in s_pmapUserToAddress.Keys )
					s_pmapPairToSyncronized.Remove( sUser + "/" + sPartner );
			}
		}

		/// <summary>
		/// The limits come from the running program's appSettings backupredundancy and backupsize.
		/// </summary>
		public UserDetailsDS GetUserDetails( string sUser, string sPassword )
		{
			UserDetailsDS.UserDetailsRow pRow = new UserDetailsDS.UserDetailsRow();
			pRow.BackupRedundancy = Convert.ToInt32( ConfigurationManager.AppSettings[ "backupredundancy" ] );
			pRow.BackupSize = Convert.ToInt64( ConfigurationManager.AppSettings[ "backupsize" ] );
			UserDetailsDS pDetails = new UserDetailsDS();
			pDetails.UserDetails = new UserDetailsDS.UserDetailsRow[] { pRow };
			return pDetails;
		}
	}

	public class PairedUsers
	{
		public List<sp_GetUserPairsRow> sp_GetUserPairs = new List<sp_GetUserPairsRow>();

		public class sp_GetUserPairsRow
		{
			public string UserName;
			public int Syncronized;
			public int BackupVersion;
		}
	}

	public class UserDetailsDS
	{
		public UserDetailsRow[] UserDetails;

		public class UserDetailsRow
		{
			public int BackupRedundancy;
			public long BackupSize;
		}
	}
}
