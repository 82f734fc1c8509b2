/*
 * Abstract base that hosts one control filling its whole area. SetControl places the control at
 * the origin at the current size, and each Layout event of that control resets its size to the
 * user control's Width and Height.
 */
using System;
using System.Windows.Forms;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for UserControl.
	/// </summary>
	public abstract class UserControl : System.Windows.Forms.UserControl
	{
		protected void SetControl( Control control )
		{
			m_control = control;
			// Internal members
			m_control.Parent 	= this;
			m_control.Width 	= Width;
			m_control.Height 	= Height;
			m_control.Left 		= 0;
			m_control.Top 		= 0;
			Controls.Add( m_control );
			m_control.Layout += new LayoutEventHandler( this.Layout );
		}
		protected void Layout( Object objectSender, LayoutEventArgs Args )
		{
			m_control.Width 	= Width;
			m_control.Height 	= Height;
		}
		Control m_control;
	}
}
