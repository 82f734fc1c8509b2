/*
 * Adds OK and Cancel buttons below a form's existing controls and grows the form to fit them,
 * making them its accept and cancel buttons. InitialiseDialogForm must run after the derived form
 * has added its own controls, because placement is measured from their combined bounds.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for DialogForm.
	/// </summary>
	public class DialogForm : System.Windows.Forms.Form
	{
		public DialogForm()
		{
			m_nButtonSeperation = 6;
		}
		public void InitialiseDialogForm( FlatStyle styleButtons )
		{
			InitialiseControls();
			PositionControls( styleButtons );
		}
		public void InitialiseDialogForm( )
		{
			InitialiseControls();
			PositionControls( System.Windows.Forms.FlatStyle.System );
		}
		private void InitialiseControls()
		{
			m_pbuttonOk 						= new Button();
			m_pbuttonOk.Text 					= "OK";
			m_pbuttonOk.DialogResult 			= DialogResult.OK;
			m_pbuttonCancel 					= new Button();
			m_pbuttonCancel.Text 				= "Cancel";
			m_pbuttonCancel.DialogResult 		= DialogResult.Cancel;
			this.AcceptButton 					= m_pbuttonOk;
			this.CancelButton 					= m_pbuttonCancel;
		}
		private void PositionControls( FlatStyle styleButtons )
		{
			// Measured before the buttons are added, so their default position and size do not
			// count.
			Rectangle bounds = FormHelpers.GetChildrenRectangle( this );

			this.Controls.Add( m_pbuttonOk );
			this.Controls.Add( m_pbuttonCancel );
			int nRightMargin 		= ( this.ClientRectangle.Right  - bounds.Right  );
			int nBottomMargin 		= ( this.ClientRectangle.Bottom - bounds.Bottom );
			// Example: a 300x200 client area with children ending at 280,180 gives margins of 20;
			// a 75-wide Cancel sits at 205,200, OK at 124,200, and the form grows by the button
			// height plus 20.
			Point locationCancel	= new System.Drawing.Point( this.ClientRectangle.Right - nRightMargin - m_pbuttonCancel.Width, this.ClientRectangle.Bottom );
			m_pbuttonCancel.Location= locationCancel;
			Point locationOk		= new System.Drawing.Point( m_pbuttonCancel.Left - m_nButtonSeperation - m_pbuttonOk.Width, this.ClientRectangle.Bottom );
			m_pbuttonOk.Location 	= locationOk;
			this.Height 			= this.Height + m_pbuttonOk.Height + nBottomMargin;
			FormHelpers.SetButtonStyles( this, styleButtons );
		}
		private Button m_pbuttonOk;
		private Button m_pbuttonCancel;
		readonly int m_nButtonSeperation;
	}
}
