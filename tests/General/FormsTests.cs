/*
 * Exercises the helper library's Windows Forms utilities one after another: resizing, list
 * filling, error providers, form lookups, drawing, mouse points, the status bar, the hosting
 * UserControl and the wait cursor. Small nested subclasses expose protected members or supply a
 * Button subtype.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Assemblies.General;
using Assemblies.General.StatusBar;
using Xunit;

namespace Tests.General
{
	public class FormsTests
	{
		/// <summary>
		/// Calls the protected mouse handlers directly, so no real pointer movement is needed.
		/// </summary>
		class HotLabel : Label
		{
			public void MouseIn() { OnMouseEnter( EventArgs.Empty ); }
			public void MouseOut() { OnMouseLeave( EventArgs.Empty ); }
		}
		/// <summary>
		/// A Button subtype, which SetButtonStyles leaves at Standard.
		/// </summary>
		class FancyButton : Button { }
		class Host : Assemblies.General.UserControl
		{
			/// <summary>
			/// Exposes the protected SetControl to the test.
			/// </summary>
			public void Set( Control pControl ) { SetControl( pControl ); }
		}

		[Fact]
		public void ControlAutoResizerMovesAndStretchesByTheChange()
		{
			using( var pForm = new Form() )
			{
				pForm.ClientSize = new Size( 400, 300 );
				Button pMoved = new Button(), pStretched = new Button();
				pMoved.SetBounds( 10, 10, 50, 20 );
				pStretched.SetBounds( 10, 50, 100, 100 );
				pForm.Controls.AddRange( new Control[] { pMoved, pStretched } );
				var pResizer = new ControlAutoResizer( pForm, pMoved, ControlAutoResizer.Direction.LEFT | ControlAutoResizer.Direction.TOP );
				pResizer.Add( pStretched, ControlAutoResizer.Direction.RIGHT | ControlAutoResizer.Direction.BOTTOM );
				// Resizing before the form is shown moves nothing.
				pForm.ClientSize = new Size( 380, 290 );
				Assert.Equal( new Rectangle( 10, 10, 50, 20 ), pMoved.Bounds );
				pForm.Show();
				// Measured from the 400x300 the resizer started with, the change is +50, +20:
				// pMoved moves from 10,10 to 60,30 and pStretched grows from 100x100 to 150x120.
				pForm.ClientSize = new Size( 450, 320 );
				Assert.Equal( new Rectangle( 60, 30, 50, 20 ), pMoved.Bounds );
				Assert.Equal( new Rectangle( 10, 50, 150, 120 ), pStretched.Bounds );
			}
		}

		[Fact]
		public void ControlHelpersFillAppendsOrReplacesAndEnableRedrawsRuns()
		{
			using( var pForm = new Form() )
			{
				ListBox pList = new ListBox();
				ComboBox pCombo = new ComboBox();
				pForm.Controls.AddRange( new Control[] { pList, pCombo } );
				pList.Items.Add( "old" );
				// false appends after "old"; the true call further down replaces the items.
				ControlHelpers.Fill( pList, new[] { "a", "b" }, false );
				Assert.Equal( new object[] { "old", "a", "b" }, new ArrayList( pList.Items ).ToArray() );
				ControlHelpers.Fill( pCombo, new[] { "x" }, false );
				ControlHelpers.Fill( pCombo, new[] { "y", "z" }, true );
				Assert.Equal( new object[] { "y", "z" }, new ArrayList( pCombo.Items ).ToArray() );
				ControlHelpers.EnableRedraws( pList, false );
				ControlHelpers.EnableRedraws( pList, true );
				// Index 2 is "b"; index 3, one past the end, and -1 both give an empty string.
				Assert.Equal( "b", ListBoxHelpers.GetItemText( pList, 2 ) );
				Assert.Equal( "", ListBoxHelpers.GetItemText( pList, 3 ) );
				Assert.Equal( "", ListBoxHelpers.GetItemText( pList, -1 ) );
			}
		}

		[Fact]
		public void ErrorProviderMapGivesEachControlOneProvider()
		{
			var pMap = new ErrorProviderMap();
			TextBox pBox = new TextBox(), pOther = new TextBox();
			pMap.SetError( pBox, "wrong" );
			pMap.SetError( pBox, "still wrong" );
			pMap.ClearError( pOther );
			// Reads the private field m_pmapControlToErrorProvider by name, so renaming that field
			// breaks this test.
			var pProviders = (Hashtable)typeof( ErrorProviderMap ).GetField( "m_pmapControlToErrorProvider",
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ).GetValue( pMap );
			// A second SetError reuses the same provider, and ClearError on a control never set
			// adds none.
			Assert.Single( pProviders );
			var pProvider = (ErrorProvider)pProviders[ pBox ];
			Assert.Equal( "still wrong", pProvider.GetError( pBox ) );
			pMap.ClearError( pBox );
			Assert.Equal( "", pProvider.GetError( pBox ) );
		}

		[Fact]
		public void FormHelpersFindParentFormsMeasureChildrenAndStyleButtons()
		{
			using( Form pMdi = new Form(), pOuter = new Form() )
			{
				pMdi.IsMdiContainer = true;
				var pChild = new Form() { MdiParent = pMdi };
				var pButton = new Button();
				pChild.Controls.Add( pButton );
				// The lookup walks up from the button through its MDI child to the container; a
				// button on no form gives null.
				Assert.Same( pMdi, FormHelpers.MdiParentForm( pButton ) );
				Assert.Null( FormHelpers.MdiParentForm( new Button() ) );

				var pInner = new Form() { TopLevel = false, FormBorderStyle = FormBorderStyle.None };
				var pInside = new Button();
				pInner.Controls.Add( pInside );
				pOuter.Controls.Add( pInner );
				// A form that is not top-level is passed over on the way up; a top form returns
				// itself.
				Assert.Same( pOuter, FormHelpers.TopParentForm( pInside ) );
				Assert.Same( pOuter, FormHelpers.TopParentForm( pOuter ) );
				Assert.Null( FormHelpers.TopParentForm( new Button() ) );

				var pPanel = new Panel();
				Assert.Equal( Rectangle.Empty, FormHelpers.GetChildrenRectangle( pPanel ) );
				pPanel.Controls.Add( new Label() { Bounds = new Rectangle( 10, 10, 5, 5 ) } );
				// The rectangle starts at the origin and reaches the furthest child corner: a
				// label at 10,10 of size 5 gives 0,0,15,15.
				Assert.Equal( new Rectangle( 0, 0, 15, 15 ), FormHelpers.GetChildrenRectangle( pPanel ) );

				var pGroup = new GroupBox();
				Button pGrouped = new Button();
				FancyButton pFancy = new FancyButton();
				pGroup.Controls.Add( pGrouped );
				pPanel.Controls.AddRange( new Control[] { pGroup, pFancy } );
				// The group box and its plain button are styled, while the Button subtype keeps
				// Standard.
				FormHelpers.SetButtonStyles( pPanel, FlatStyle.Flat );
				Assert.Equal( FlatStyle.Flat, pGroup.FlatStyle );
				Assert.Equal( FlatStyle.Flat, pGrouped.FlatStyle );
				Assert.Equal( FlatStyle.Standard, pFancy.FlatStyle );
			}
		}

		[Fact]
		public void GraphicsHelpersMeasureAndDraw()
		{
			SizeF sizeShort = GraphicsHelpers.MeasureString( "ab", "DejaVu Sans", 10 );
			using( var pFont = new Font( "DejaVu Sans", 10 ) )
				Assert.True( GraphicsHelpers.MeasureString( "abab", pFont ).Width > sizeShort.Width );
			Assert.True( sizeShort.Height > 0 );

			using( var pBitmap = new Bitmap( 60, 40 ) )
			using( var pGraphics = Graphics.FromImage( pBitmap ) )
			{
				pGraphics.Clear( Color.White );
				GraphicsHelpers.DrawRectangle( pGraphics, Pens.Red, Pens.Blue, new Rectangle( 10, 10, 20, 5 ) );
				// The top and left edges take the first pen and the right and bottom edges the
				// second; (30,12) lies on the right edge at x 10+20, (20,15) on the bottom at y
				// 10+5, the bottom-left corner (10,15) is red, and the inside stays white.
				Assert.Equal( Color.Red.ToArgb(), pBitmap.GetPixel( 20, 10 ).ToArgb() );
				Assert.Equal( Color.Blue.ToArgb(), pBitmap.GetPixel( 30, 12 ).ToArgb() );
				Assert.Equal( Color.Blue.ToArgb(), pBitmap.GetPixel( 20, 15 ).ToArgb() );
				Assert.Equal( Color.Red.ToArgb(), pBitmap.GetPixel( 10, 15 ).ToArgb() );
				Assert.Equal( Color.White.ToArgb(), pBitmap.GetPixel( 20, 12 ).ToArgb() );

				pGraphics.Clear( Color.White );
				// The point passed is the text's top-left: no dark pixel lies left of x 30 or
				// above y 20, while some lie beyond.
				GraphicsHelpers.DrawString( pGraphics, "WW", "DejaVu Sans", 14, 30, 20 );
				bool fInk = false, fInkBefore = false;
				for( int x = 0; x < 60; x++ )
					for( int y = 0; y < 40; y++ )
						if( pBitmap.GetPixel( x, y ).R < 128 )
						{
							if( x < 30 || y < 20 ) fInkBefore = true; else fInk = true;
						}
				Assert.True( fInk );
				Assert.False( fInkBefore );
			}
		}

		[Fact]
		public void PointsComeFromTheCursorAndMouseEvents()
		{
			Assert.Equal( new Point( 3, 4 ), MouseEventArgsPoint.Get( new MouseEventArgs( MouseButtons.Left, 1, 3, 4, 0 ) ) );
			using( var pForm = new Form() { StartPosition = FormStartPosition.Manual, Location = new Point( 50, 60 ) } )
			{
				pForm.Show();
				// Moves the real cursor, then expects the same point back in client coordinates.
				Cursor.Position = pForm.PointToScreen( new Point( 5, 7 ) );
				Assert.Equal( new Point( 5, 7 ), LocalMousePoint.Get( pForm ) );
			}
		}

		[Fact]
		public void StatusBarShowsMessagesOfTheControlUnderTheMouse()
		{
			using( var pBar = new InterestStatusBar() )
			{
				// A static SetMessage reaches an InterestStatusBar that is not on any form.
				StatusBarInterest.SetMessage( "Ready" );
				Assert.Equal( "Ready", pBar.Text );
				var pLabel = new HotLabel();
				new StatusBarMessageHandler( pLabel, "Over the label", "" );
				// Entering shows the handler's first message and leaving shows its second, here
				// empty.
				pLabel.MouseIn();
				Assert.Equal( "Over the label", pBar.Text );
				pLabel.MouseOut();
				Assert.Equal( "", pBar.Text );
			}
		}

		[Fact]
		public void UserControlKeepsItsControlFillingIt()
		{
			using( var pHost = new Host() { Size = new Size( 100, 50 ) } )
			{
				var pPanel = new Panel() { Location = new Point( 5, 5 ) };
				pHost.Set( pPanel );
				// SetControl moves the panel from 5,5 to 0,0 and sizes it to fill the host.
				Assert.Equal( new Rectangle( 0, 0, 100, 50 ), pPanel.Bounds );
				pHost.Size = new Size( 200, 80 );
				pPanel.PerformLayout();
				Assert.Equal( new Size( 200, 80 ), pPanel.Size );
			}
		}

		[Fact]
		public void WaitCursorNestsAndRestoresOnTheLastHide()
		{
			Cursor.Current = Cursors.Default;
			// Show and Hide nest: after two Shows the first Hide keeps the wait cursor and the
			// second restores the default.
			WaitCursor.Show();
			WaitCursor.Show();
			Assert.Same( Cursors.WaitCursor, Cursor.Current );
			WaitCursor.Hide();
			Assert.Same( Cursors.WaitCursor, Cursor.Current );
			WaitCursor.Hide();
			Assert.Same( Cursors.Default, Cursor.Current );
			// A Hide with nothing shown does not count below zero, since the single Show after it
			// brings the wait cursor back; ForceHide restores the default whatever the count.
			WaitCursor.Hide();
			WaitCursor.Show();
			Assert.Same( Cursors.WaitCursor, Cursor.Current );
			WaitCursor.ForceHide();
			Assert.Same( Cursors.Default, Cursor.Current );
		}
	}
}
