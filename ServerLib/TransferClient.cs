/*
 * Syncs a local backup with a partner machine over FTP and reports progress to an IClient.
 * StartTransfer sets bRunning and calls TransferItems. TransferItems calls GetFileOps, which uses
 * GetToc(false) to fetch the partner's tables of contents and then compares them with the local
 * XML table to decide what to upload and delete. It then reconnects and applies deletes, uploads
 * and the requested downloads. Finally it replaces the server copy of the local table, notifies
 * the authentication service and marks the client synchronized. Each Connect closes any earlier
 * FtpClient and logs in with a new one-time token.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace ServerLib
{
	public class TransferClient
	{
		private FtpClient ftpClient;
		private string localUser;
		private string localPassword;
		private string remoteUser;
		/// <summary>
		/// Checked before each delete, upload and download, so StopTransfer ends a transfer at the
		/// next item rather than mid-file.
		/// </summary>
		private bool bRunning;
		private bool bSyncronized;

		/// <summary>
		/// Leaf entries of the local table that the remote table lacks; deleteFiles holds the
		/// reverse.
		/// </summary>
		ArrayList uploadFiles;
		ArrayList deleteFiles;
		/// <summary>
		/// Same list the caller passed to StartTransfer; items are removed from the front as each
		/// one downloads.
		/// </summary>
		ArrayList downloadNodes;

		IClient clientListener;
		public string RemoteUser
		{
			get
			{
				return remoteUser;
			}
			set
			{
				remoteUser = value;
			}
		}

		public bool IsSyncronized
		{
			get
			{
				return bSyncronized;
			}
			set
			{
				bSyncronized = value;
			}
		}


		public TransferClient(IClient clientListener, string localUser, string localPassword, string remoteUser)
		{
			this.localUser = localUser;
			this.localPassword = localPassword;
			this.remoteUser = remoteUser;
			this.clientListener = clientListener;
			bRunning = false;
			bSyncronized = false;
		}

		/// <summary>
		/// Returns false when connecting fails or the outer block throws, and when a local save's
		/// download fails.
		/// </summary>
		public bool GetToc(bool bSaveAsLocal)
		{
		
			try
			{
				if( !Connect() )
				{
					return false;
				}
				try
				{
					if( bSaveAsLocal )
						ftpClient.Download(localUser, TransferEngine.LocalDirectory + localUser + ".xml");
					else
					{
						// Stale copies are deleted first, so if the downloads fail LoadXML finds
						// no file and returns null.
						File.Delete( TransferEngine.LocalDirectory + remoteUser + ".xml" );
						File.Delete( TransferEngine.LocalDirectory + "remotetoc.xml" );
						ftpClient.DownloadNoDecrypt( "remotetoc.xml" , TransferEngine.LocalDirectory + "remotetoc.xml" );
						ftpClient.Download(localUser, TransferEngine.LocalDirectory + remoteUser + ".xml");
					}
				}
				catch(Exception e)
				{
					e.ToString();
					// Before a first backup the partner holds no table of contents, which a transfer
					// allows; a fetch that replaces the local one fails without it.
					if( bSaveAsLocal )
						return false;
				}
				finally
				{
					ftpClient.Close();
				}
			}
			catch(Exception e)
			{
				e.ToString();
				return false;
			}
			return true;
		}

		public bool CanTransfer()
		{
			return !bRunning;
		}

		public bool StartTransfer(ArrayList downloadNodes)
		{
			bRunning = true;
			this.downloadNodes = downloadNodes;
			bool bResult = TransferItems();
			bRunning = false;
			return bResult;
		}

		public void StopTransfer()
		{
			bRunning = false;
		}

		/// <summary>
		/// Returns null when the file is absent. Parse and DTD validation errors propagate to the
		/// caller. Both resolvers are null, so no external resource is resolved.
		/// </summary>
		private XmlDocument LoadXML( string filename )
		{
			XmlValidatingReader reader = null;
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				if( !File.Exists(TransferEngine.LocalDirectory + filename + ".xml") )
					return null;
				XmlTextReader xmlReader = new XmlTextReader(TransferEngine.LocalDirectory + filename + ".xml");
				xmlReader.XmlResolver = null;
				reader = new XmlValidatingReader (xmlReader);
				reader.XmlResolver = null;
				reader.ValidationType = ValidationType.DTD;  
				xmlDoc.Load(reader);
			}
			finally
			{
				if( reader != null )
					reader.Close();
			}
			return xmlDoc;
		}

		private bool GetFileOps()
		{
			if( !GetToc(false) )
				return false;

			XmlDocument localDoc = LoadXML( localUser );
			XmlDocument remoteDoc = LoadXML( "remotetoc" );

			uploadFiles = new ArrayList();
			deleteFiles = new ArrayList();

			GetDifferences(localDoc, remoteDoc, uploadFiles);
			GetDifferences(remoteDoc, localDoc, deleteFiles);
			return true;
		}

		

		/// <summary>
		/// Walks the tree recursively. A node is added when compare is null, or when compare has no
		/// element with the same name and the node has no children. Example: a local leaf "f1"
		/// missing from the remote table goes to fileOps. With no compare document, every node
		/// except "root" is added.
		/// </summary>
		private void GetDifferences(XmlNode document, XmlDocument compare, ArrayList fileOps)
		{
			if( document == null )
				return;
			foreach(XmlNode node in document.ChildNodes)
			{
				if( compare == null ||
					(compare.GetElementsByTagName(node.Name).Count == 0 &&
					node.ChildNodes.Count == 0 ) )
				{
					if( node.Name != "root" )
						fileOps.Add(node);
				}
				GetDifferences(node, compare, fileOps);
			}
		}

		/// <summary>
		/// The partner IP comes from the service. A fresh GUID token is registered there and used
		/// as the FTP password, and the local password becomes the crypto key. Any exception is
		/// printed and yields false.
		/// </summary>
		private bool Connect()
		{
			try
			{
				localhost.iBackup_Authen authenService = new localhost.iBackup_Authen();
				string sRemoteIP = authenService.GetRemoteIP(localUser, localPassword, remoteUser);

				string sToken = Guid.NewGuid().ToString();
				authenService.AddToken(localUser, localPassword, remoteUser, sToken);
				string sFtpPort = System.Configuration.ConfigurationSettings.AppSettings["ftpport"];
				if( ftpClient != null )
				{
					ftpClient.Close();
				}
				ftpClient = new FtpClient(sRemoteIP, localUser, sToken, 10, Int32.Parse(sFtpPort));
				
				ftpClient.VerboseDebugging = true;
				ftpClient.setCryptoKey(localPassword);
				ftpClient.Login();	
				ftpClient.BinaryMode = true;		
				return true;
				
			}
			catch (Exception e)
			{
				System.Console.WriteLine("Caught Error :" + e.Message);
			}
			return false;
		}

		private bool TransferItems()
		{
			try
			{
				if( !GetFileOps() )
					return false;
				if( !Connect() )
					return false;

				
				// Example: 2 deletes, 3 uploads and 1 download give 6; every item, including
				// zero-size and missing files, sends one step.
				int TotalOps = deleteFiles.Count + uploadFiles.Count + downloadNodes.Count;

				clientListener.SetFiletransferStatus(TotalOps, 0, "Initiating file transfer to " + RemoteUser);

				foreach(XmlNode node in deleteFiles)
				{
					if( !bRunning )
						return false;
					try
					{
						ftpClient.DeleteFile(node.Name);
					}
					catch(Exception e)
					{
						e.ToString();
					}
					clientListener.StepFiletransferStatus("");
				}
				
				foreach(XmlNode node in uploadFiles)
				{
					if( !bRunning )
						return false;
					string sPath = node.Attributes["Path"].Value;
					string sName = node.Name;
					int nSize = Int32.Parse(node.Attributes["Size"].Value);

					if( nSize == 0 )
					{
						clientListener.StepFiletransferStatus("");
					}
					else
					{
					
						try
						{
							if( System.IO.File.Exists(sPath) )
							{
								try
								{
									// A server file of size 0 is deleted and uploaded again; a
									// nonzero size means it is already there and is skipped.
									long nFTPSize = ftpClient.GetFileSize( sName );
									if( nFTPSize == 0 )
									{
										ftpClient.DeleteFile( sName );
										ftpClient.Upload(sPath , sName );
									}
								}
								catch(Exception )
								{
									if( nSize > 0 )
										ftpClient.Upload(sPath , sName );
								}
								clientListener.StepFiletransferStatus("File uploaded: " + sPath.Substring( sPath.LastIndexOf("\\") +1 ));
							}
							else
							{
								clientListener.StepFiletransferStatus("File not found: " + sPath.Substring( sPath.LastIndexOf("\\") +1 ));
							}
						}
						catch(Exception e2)
						{
							e2.ToString();
							clientListener.StepFiletransferStatus("Disconnected");
							return false;
						}
					}

				}
				
				while( downloadNodes.Count > 0 )
				{
					if( !bRunning )
						return false;
					Data.GNode node = (Data.GNode)downloadNodes[0];

					// Creates the parent folder of the target path before downloading into it.
					string sPath = node.Path.Substring( 0,  node.Path.LastIndexOf(Path.DirectorySeparatorChar) );
					if( !Directory.Exists( sPath ))
						Directory.CreateDirectory( sPath );
					ftpClient.Download( node.Identifier, node.Path );
					downloadNodes.RemoveAt(0);
					clientListener.StepFiletransferStatus("File downloaded: " + node.Path.Substring( node.Path.LastIndexOf("\\") +1 ));
				}
			}
			catch(Exception e)
			{
				e.ToString();
				clientListener.StepFiletransferStatus("Disconnected");
				return false;
			}
			try
			{
				// Removes the old table copy stored under the local user's name; a failure, as
				// when none exists yet, is ignored.
				ftpClient.DeleteFile( localUser );
			}
			catch(Exception )
			{
			}
			try
			{
				string sTOCPath = TransferEngine.LocalDirectory + localUser + ".xml";
				if( System.IO.File.Exists(sTOCPath) )
					ftpClient.Upload( sTOCPath,  localUser );
			}
			catch(Exception )
			{
				clientListener.StepFiletransferStatus("Disconnected");
				return false;
			}
			
			try
			{
				ftpClient.Close();
			}
			catch(Exception )
			{
			}
			
			// Reached only after every item and the table upload succeed.
			localhost.iBackup_Authen authenService = new localhost.iBackup_Authen();
			authenService.SyncronizeRemoteBackup( localUser, localPassword, remoteUser );
			bSyncronized = true;
			return true;
			 
		}
	}
}
