/*
 * Runs an FTP server over the standard file system factory and prints every server message to the
 * console. StartServer registers the user with iBackup_Authen, records them as the local user,
 * then listens on the port from the ftpport setting. CloseServer stops the server.
 */
using System;
using Assemblies.Ftp;
using System.Web;
using System.Web.Services;



namespace ServerLib
{
	public class Server
	{
		private FtpServer ftpServer;

		public Server()
		{
			ftpServer = new FtpServer(new Assemblies.Ftp.FileSystem.StandardFileSystemClassFactory());
			// Message is attached through the type name, so the event is static and each new
			// Server adds one more handler.
			FtpServerMessageHandler.Message += new FtpServerMessageHandler.MessageEventHandler(MessageHandler_Message);
			ftpServer.NewConnection += new FtpServer.ConnectionHandler(ftpServer_NewConnection);			
		}

		public void StartServer(string username, string password)
		{
			localhost.iBackup_Authen authen= new localhost.iBackup_Authen();
			authen.RegisterClient(username, password);
			string ftpport = System.Configuration.ConfigurationSettings.AppSettings["ftpport"];
			UserData.Get().LocalUserName = username;
			// Int32.Parse throws if ftpport is missing or not numeric, and by then the client has
			// already been registered.
			ftpServer.Start(Int32.Parse(ftpport));
		}

		public void CloseServer()
		{
			ftpServer.Stop();
		}


		private void ftpServer_NewConnection(int nId)
		{
			
		}

		private void MessageHandler_Message(int nId, string sMessage)
		{
			Console.WriteLine(sMessage);
		}

		public void SetBackupDir( string path )
		{
			// BackupDir is set on the type, so it applies to every FtpServer instance.
			FtpServer.BackupDir = path;
		}


	}
}
