using System;

namespace ServerLib
{
	/// <summary>
	/// The calling program's listener for the progress of a TransferEngine and its TransferClients.
	/// </summary>
	public interface IClient
	{
		void SetSyncronizedClients( int nClients, int nSyncronized, string sMessage );
		void SetFiletransferStatus( int nTotal, int nDone, string sMessage );
		void StepFiletransferStatus( string sMessage );
	}
}
