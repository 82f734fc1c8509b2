/*
 * Gives each control its own ErrorProvider, created the first time SetError is called for that
 * control and reused afterwards.
 */
using System.Windows.Forms;
using System.Collections;

namespace Assemblies.General
{
	/// <summary>
	/// Description of ErrorProviderMap.
	/// </summary>
	public class ErrorProviderMap
	{
		public ErrorProviderMap()
		{
			m_pmapControlToErrorProvider = new Hashtable();
		}
		public void SetError( Control control, string sMessage )
		{
			ErrorProvider pProvider = null;
			pProvider = m_pmapControlToErrorProvider[ control ] as ErrorProvider;
			if( pProvider == null )
			{
				pProvider = new ErrorProvider();
				m_pmapControlToErrorProvider.Add( control, pProvider );
			}
			pProvider.SetError( control, sMessage );
		}
		public void ClearError( Control control )
		{
			ErrorProvider pProvider = null;
			// The Hashtable indexer returns null for an unknown control, so clearing a control
			// that never had an error does nothing.
			pProvider = m_pmapControlToErrorProvider[ control ] as ErrorProvider;
			if( pProvider != null )
			{
				pProvider.SetError( control, "" );
			}
		}
		Hashtable	m_pmapControlToErrorProvider;
	}
}
