/*
 * Shows a window listing a folder, with a button that opens a modal name dialog, built from the
 * helper library's controls. MainForm fills a ListBox from FileSystemHelpers.ListFiles, gives the
 * list a status bar message, and registers a ControlAutoResizer that stretches the list right and
 * down and moves the button down by any height change. The "Name..." button shows NameDialog and
 * greets the entered name through the shared status bar.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Assemblies.General;
using Assemblies.General.StatusBar;

namespace GeneralExample
{
	/// <summary>
	/// Lists a folder (the first argument, else the current one) and asks for a name in a DialogForm.
	/// </summary>
	public class MainForm : Form
	{
		public MainForm( string psFolder )
		{
			Text = "Files in " + psFolder;
			ClientSize = new System.Drawing.Size( 360, 280 );
			ListBox pList = new ListBox();
			pList.SetBounds( 8, 8, 344, 200 );
			string[] asFiles = FileSystemHelpers.ListFiles( psFolder, true, true );
			// A null listing becomes an empty array, and true replaces any items rather than
			// appending to them.
			ControlHelpers.Fill( pList, asFiles != null ? asFiles : new string[ 0 ], true );
			Button pButton = new Button();
			pButton.Text = "Name...";
			pButton.SetBounds( 8, 216, 100, 24 );
			pButton.Click += new EventHandler( OnName );
			InterestStatusBar pBar = new InterestStatusBar();
			Controls.AddRange( new Control[] { pList, pButton, pBar } );
			// While the mouse is over the list the bar shows the entry count, and "Ready" once it
			// leaves.
			new StatusBarMessageHandler( pList, pList.Items.Count + " entries in " + psFolder, "Ready" );
			// Making the window 20 pixels wider and 30 taller widens the list by 20 and heightens
			// it by 30; TOP moves the button down by the same 30.
			ControlAutoResizer pResizer = new ControlAutoResizer( this, pList, ControlAutoResizer.Direction.RIGHT | ControlAutoResizer.Direction.BOTTOM );
			pResizer.Add( pButton, ControlAutoResizer.Direction.TOP );
			StatusBarInterest.SetMessage( "Ready" );
		}
		private void OnName( object pSender, EventArgs pArgs )
		{
			using( NameDialog pDialog = new NameDialog() )
			{
				// NameText is read before the using disposes the dialog.
				if( pDialog.ShowDialog( this ) == DialogResult.OK )
					StatusBarInterest.SetMessage( "Hello, " + pDialog.NameText );
			}
		}
		/// <summary>
		/// Windows Forms needs the UI thread in a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main( string[] asArgs )
		{
			Application.Run( new MainForm( asArgs.Length > 0 ? asArgs[ 0 ] : Directory.GetCurrentDirectory() ) );
		}
	}

	public class NameDialog : DialogForm
	{
		private TextBox m_ptextName = new TextBox();
		public NameDialog()
		{
			Text = "Your name";
			ClientSize = new System.Drawing.Size( 224, 44 );
			m_ptextName.SetBounds( 12, 12, 200, 20 );
			Controls.Add( m_ptextName );
			// Called after the text box is added, because the OK and Cancel buttons are placed
			// below the existing children.
			InitialiseDialogForm();
		}
		public string NameText
		{
			get { return m_ptextName.Text; }
		}
	}
}
