using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for ControlHelpers.
	/// </summary>
	public class ControlHelpers
	{
		/// <summary>
		/// With fClear false, the items are appended after the existing ones.
		/// </summary>
		public static void Fill( ListBox pListBox, string[] pasArray, bool fClear )
		{
			if( fClear == true )
			{
				pListBox.Items.Clear();
			}
			for( int i = 0; i < pasArray.Length; i++ )
			{
				pListBox.Items.Add( string.Copy( pasArray[ i ] ) );
			}
		}
		public static void Fill( ComboBox pComboBox, string[] pasArray, bool fClear )
		{
			if( fClear == true )
			{
				pComboBox.Items.Clear();
			}
			for( int i = 0; i < pasArray.Length; i++ )
			{
				pComboBox.Items.Add( string.Copy( pasArray[ i ] ) );
			}
		}
		public static void EnableRedraws( Control pControl, bool fEnable )
		{
			// Reading Handle creates the window handle if it does not exist yet.
			// wParam 0 stops the control redrawing and 1 lets it redraw again.
			SendMessage( pControl.Handle, WM_SETREDRAW, new IntPtr( fEnable ? 1 : 0 ), IntPtr.Zero );
		}
		private const int WM_SETREDRAW = 11;
		[DllImport( "user32.dll", EntryPoint = "SendMessageA" )]
		private static extern IntPtr SendMessage( IntPtr hWnd, int nMessage, IntPtr wParam, IntPtr lParam );
		private ControlHelpers()
		{
		}
	}
}
