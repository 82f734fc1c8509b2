/*
 * Talks FTP over one control connection: Login opens the socket and its reader and writer, and
 * later commands go through SendCommand, which writes one CRLF line and blocks in ReadReply for
 * the final reply, throwing on codes from 4 up. Upload and Retrieve each open a passive data
 * connection first with PASV, then send STOR or RETR, move the bytes, close the data socket and
 * only then read the completion reply. setCryptoKey must be called before Upload or Download,
 * because Encrypt and Decrypt use the SHA-256 of the key string as a 256-bit AES key. Close sends
 * QUIT and drops the socket even if QUIT fails.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace ServerLib
{
	/// <summary>
	/// A client for one FTP control connection. Files go through passive data connections;
	/// Upload encrypts what it stores and Download decrypts what it fetches, with AES under a key
	/// derived from the crypto key string, the random IV stored in front of the data.
	/// </summary>
	public class FtpClient
	{
		private string server, user, password;
		private int timeoutSeconds, port;
		private TcpClient client;
		private StreamReader reader;
		private StreamWriter writer;
		/// <summary>
		/// 32 bytes, the SHA-256 of the key string; null until setCryptoKey runs, so Encrypt and
		/// Decrypt need that call first.
		/// </summary>
		private byte[] cryptoKey;
		private bool verboseDebugging;
		private bool binaryMode;

		public bool VerboseDebugging
		{
			get{ return verboseDebugging; }
			set{ verboseDebugging = value; }
		}

		public bool BinaryMode
		{
			get{ return binaryMode; }
			set
			{
				// TYPE is sent before the flag changes, so a refused TYPE throws in ReadReply and
				// leaves binaryMode as it was; this setter needs Login first, since writer is null
				// before.
				SendCommand( value ? "TYPE I" : "TYPE A" );
				binaryMode = value;
			}
		}

		public FtpClient( string sServer, string sUser, string sPassword, int nTimeoutSeconds, int nPort )
		{
			server = sServer;
			user = sUser;
			password = sPassword;
			timeoutSeconds = nTimeoutSeconds;
			port = nPort;
		}

		public void setCryptoKey( string sKey )
		{
			using( SHA256 sha = SHA256.Create() )
				cryptoKey = sha.ComputeHash( Encoding.UTF8.GetBytes( sKey ) );
		}

		public void Login()
		{
			client = new TcpClient();
			// The timeout is in milliseconds, for example 30 seconds gives 30000, so a silent
			// server makes a read fail instead of waiting forever.
			client.ReceiveTimeout = timeoutSeconds * 1000;
			client.Connect( server, port );
			reader = new StreamReader( client.GetStream(), Encoding.ASCII );
			writer = new StreamWriter( client.GetStream(), Encoding.ASCII );
			// FTP lines end in CRLF, and AutoFlush sends each command at once; otherwise it would
			// stay buffered while ReadReply waited for an answer that never comes.
			writer.NewLine = "\r\n";
			writer.AutoFlush = true;
			// The server's greeting has to be consumed here, or every later SendCommand would
			// return the reply to the command before it.
			ReadReply();
			SendCommand( "USER " + user );
			// Only replies from 4 up throw, so a 3xx answer to PASS returns without error.
			SendCommand( "PASS " + password );
		}

		public void Upload( string sLocalPath, string sRemoteName )
		{
			// The whole file is read into memory and encrypted before any network traffic.
			byte[] data = Encrypt( File.ReadAllBytes( sLocalPath ) );
			using( TcpClient dataClient = OpenDataConnection() )
			{
				// The reply SendCommand returns here is the preliminary 150; disposing the data
				// socket at the end of the using marks end of file for the server, and only after
				// that does ReadReply below get the 226, so reading it inside the block would wait
				// for a reply the server has not yet sent.
				SendCommand( "STOR " + sRemoteName );
				dataClient.GetStream().Write( data, 0, data.Length );
			}
			ReadReply();
		}

		public void Download( string sRemoteName, string sLocalPath )
		{
			// Decrypt expects the IV-prefixed layout that Upload writes; DownloadNoDecrypt is for
			// data not stored through Upload.
			File.WriteAllBytes( sLocalPath, Decrypt( Retrieve( sRemoteName ) ) );
		}

		public void DownloadNoDecrypt( string sRemoteName, string sLocalPath )
		{
			File.WriteAllBytes( sLocalPath, Retrieve( sRemoteName ) );
		}

		public void DeleteFile( string sRemoteName )
		{
			SendCommand( "DELE " + sRemoteName );
		}

		public long GetFileSize( string sRemoteName )
		{
			// A reply of "213 1234" gives Substring(4) "1234", so 1234; a 550 for a missing file
			// throws in ReadReply before any parsing.
			return Int64.Parse( SendCommand( "SIZE " + sRemoteName ).Substring( 4 ).Trim() );
		}

		public void Close()
		{
			// Close before Login, or a second Close, does nothing.
			if( client == null )
				return;
			try
			{
				SendCommand( "QUIT" );
			}
			finally
			{
				// Runs even when QUIT throws on a lost connection, and nulling client makes the
				// next Close return early.
				client.Close();
				client = null;
			}
		}

		private byte[] Retrieve( string sRemoteName )
		{
			MemoryStream data = new MemoryStream();
			using( TcpClient dataClient = OpenDataConnection() )
			{
				SendCommand( "RETR " + sRemoteName );
				// CopyTo reads until the server closes the data connection, which is how it marks
				// end of file; the final reply is read only after the data socket is disposed.
				dataClient.GetStream().CopyTo( data );
			}
			ReadReply();
			return data.ToArray();
		}

		private TcpClient OpenDataConnection()
		{
			// 227 Entering Passive Mode (h1,h2,h3,h4,p1,p2)
			string reply = SendCommand( "PASV" );
			// For "227 Entering Passive Mode (127,0,0,1,195,80)" the text after '(' is trimmed of
			// ')', spaces and a trailing dot and split into six fields.
			string[] fields = reply.Substring( reply.IndexOf( '(' ) + 1 ).TrimEnd( ')', ' ', '.' ).Split( ',' );
			TcpClient dataClient = new TcpClient();
			dataClient.ReceiveTimeout = timeoutSeconds * 1000;
			dataClient.Connect( String.Join( ".", fields, 0, 4 ), Int32.Parse( fields[4] ) * 256 + Int32.Parse( fields[5] ) );
			return dataClient;
		}

		private string SendCommand( string sCommand )
		{
			if( verboseDebugging )
				Console.WriteLine( sCommand );
			writer.WriteLine( sCommand );
			// The returned line may be a preliminary 1xx reply such as 150, which is why Upload
			// and Retrieve read one more reply after the data.
			return ReadReply();
		}

		/// <summary>
		/// Reads one reply, skipping the lines of a multi-line reply; a reply of 400 or more throws.
		/// </summary>
		private string ReadReply()
		{
			string line;
			do
			{
				line = reader.ReadLine();
				if( line == null )
					throw new IOException( "Connection closed by " + server );
				if( verboseDebugging )
					Console.WriteLine( line );
			}
			while( line.Length < 4 || line[3] != ' ' || !Char.IsDigit( line[0] ) );
			// A character comparison, so both 4xx and 5xx codes throw with the reply text as the
			// message.
			if( line[0] >= '4' )
				throw new IOException( line );
			return line;
		}

		private byte[] Encrypt( byte[] data )
		{
			using( Aes aes = Aes.Create() )
			{
				aes.Key = cryptoKey;
				MemoryStream output = new MemoryStream();
				// Output is the random IV (16 bytes) followed by the ciphertext; with AES's
				// default PKCS7 padding a 25-byte file becomes 16 + 32 = 48 bytes, and an empty
				// file 16 + 16 = 32.
				output.Write( aes.IV, 0, aes.IV.Length );
				using( CryptoStream crypto = new CryptoStream( output, aes.CreateEncryptor(), CryptoStreamMode.Write ) )
					crypto.Write( data, 0, data.Length );
				// Disposing the CryptoStream writes the last padded block, so ToArray must come
				// after the using; ToArray still works once the MemoryStream is closed.
				return output.ToArray();
			}
		}

		private byte[] Decrypt( byte[] data )
		{
			using( Aes aes = Aes.Create() )
			{
				// BlockSize is 128 bits, so the first 16 bytes are read back as the IV and the
				// rest is decrypted with the padding removed; input shorter than 16 bytes makes
				// Array.Copy throw.
				byte[] iv = new byte[ aes.BlockSize / 8 ];
				Array.Copy( data, iv, iv.Length );
				using( ICryptoTransform decryptor = aes.CreateDecryptor( cryptoKey, iv ) )
					return decryptor.TransformFinalBlock( data, iv.Length, data.Length - iv.Length );
			}
		}
	}
}
