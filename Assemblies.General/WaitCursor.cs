/*
 * Process-wide wait cursor with a nesting count: a Show that raises the count from 0 to 1 saves
 * the current cursor and shows the wait cursor, and the Hide that brings it back to 0 restores the
 * saved cursor. Show, Show, Hide leaves the wait cursor showing. Extra Hide calls stop at zero,
 * and ForceHide restores at once.
 */
using System.Windows.Forms;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for WaitCursor.
	/// </summary>
	public class WaitCursor
	{
		public static void Show()
		{
			m_count++;
			if( m_count == 1 )
			{
				m_LastCursor = System.Windows.Forms.Cursor.Current;
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			}
		}
		public static void Hide()
		{
			m_count--;
			if( m_count < 0 )
			{
				m_count = 0;
			} else if( m_count == 0 ) {
				System.Windows.Forms.Cursor.Current = m_LastCursor;
			}
		}
		public static void ForceHide()
		{
			m_count = 0;
			System.Windows.Forms.Cursor.Current = m_LastCursor;
		}
		private WaitCursor()
		{
			m_count = 0;
			m_LastCursor = null;
		}
		static short		m_count;
		static Cursor		m_LastCursor;
	}
}
