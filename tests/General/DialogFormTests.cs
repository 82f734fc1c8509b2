/*
 * Checks the layout and result of DialogForm.InitialiseDialogForm on a small subclass holding one
 * text box.
 */
using System.Windows.Forms;
using Assemblies.General;
using Xunit;

namespace Tests.General
{
	public class DialogFormTests
	{
		class NameDialog : DialogForm
		{
			public TextBox Box = new TextBox();
			public NameDialog()
			{
				Box.SetBounds( 12, 12, 200, 20 );
				Controls.Add( Box );
			}
			public void Initialise() { InitialiseDialogForm(); }
		}

		[Fact]
		public void ButtonsStandBelowTheChildAndOkClosesWithOk()
		{
			using( var pDialog = new NameDialog() )
			{
				// Sizes are captured before Initialise so the growth it adds can be measured.
				int nHeight = pDialog.Height, nClientBottom = pDialog.ClientRectangle.Bottom;
				pDialog.Initialise();
				Button pOk = (Button)pDialog.AcceptButton, pCancel = (Button)pDialog.CancelButton;
				Assert.Equal( new[] { "OK", "Cancel" }, new[] { pOk.Text, pCancel.Text } );
				// Cancel is right-aligned with the box, OK sits 6 pixels to its left, both tops
				// sit at the old client bottom, and the form grows by the button height plus the
				// gap between the box's bottom and that old client bottom.
				Assert.Equal( pDialog.Box.Right, pCancel.Right );
				Assert.Equal( pCancel.Left - 6, pOk.Right );
				Assert.Equal( nClientBottom, pOk.Top );
				Assert.Equal( nClientBottom, pCancel.Top );
				Assert.Equal( nHeight + pOk.Height + nClientBottom - pDialog.Box.Bottom, pDialog.Height );
				// Clicking OK once the dialog is shown lets ShowDialog return without a user.
				pDialog.Shown += ( s, e ) => pOk.PerformClick();
				Assert.Equal( DialogResult.OK, pDialog.ShowDialog() );
			}
		}
	}
}
