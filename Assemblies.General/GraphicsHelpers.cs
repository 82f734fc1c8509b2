/*
 * Text and line drawing helpers built on System.Drawing and direct GDI calls. The measuring
 * overloads use a temporary screen Graphics, so results follow the screen rather than any
 * particular control or printer. The drawing overloads create their fonts, brushes and pens on
 * each call and dispose them before returning, so callers pass only names, sizes and colours.
 * DrawRectangle gives a raised or sunken edge by drawing the top and left with one pen and the
 * right and bottom with the other, and DrawXorLine draws lines that a second identical call
 * removes.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for GraphicsHelpers.
	/// </summary>
	public class GraphicsHelpers
	{
		public static SizeF MeasureString( string MeasureString, Font Font )
		{
			System.Drawing.Graphics pCreatingScreenGraphics = null;
			pCreatingScreenGraphics = System.Drawing.Graphics.FromHwnd( IntPtr.Zero ); // NULL for whole screen
			System.Drawing.SizeF size = pCreatingScreenGraphics.MeasureString( MeasureString, Font );
			pCreatingScreenGraphics.Dispose();
			return size;
		}
		public static SizeF MeasureString( string MeasureString, string FontName, float flSize )
		{
			Font pFont = null;
			System.Drawing.Graphics pCreatingScreenGraphics = null;
			pCreatingScreenGraphics = System.Drawing.Graphics.FromHwnd( IntPtr.Zero ); // NULL for whole screen
			pFont = new Font( FontName, flSize );
			System.Drawing.SizeF size = pCreatingScreenGraphics.MeasureString( MeasureString, pFont );
			pFont.Dispose();
			pCreatingScreenGraphics.Dispose();
			return size;
		}
		/// <summary>
		/// The text's top-left corner goes at nX,nY; a new font and solid brush are made and
		/// disposed on every call.
		/// </summary>
		public static void DrawString( 
			Graphics	pGraphics, 
			string 		psString, 
			string 		psFont, 
			float 		flSize, 
			int 		nX,
			int 		nY,
			Color  		colour )
		{
			Brush   	pBrush;
			Font    	pFont;
			pFont   	= new Font( psFont, flSize );
			pBrush	    = new SolidBrush( colour );
			PointF 		point;
			point 		= new PointF( nX, nY );
			pGraphics.DrawString( psString, pFont, pBrush, point );
			pBrush.Dispose();
			pFont.Dispose();
		}
		public static void DrawString( 
			Graphics	pGraphics, 
			string 		psString, 
			string 		psFont, 
			float 		flSize,
			int 		nX,
			int 		nY )
		{
			DrawString( pGraphics, psString, psFont, flSize, nX, nY, System.Drawing.Color.Black );
		}
		public static void DrawRectangle(
			Graphics	pGraphics, 
			Pen 		pHighlight, 
			Pen 		pLolight,
			Rectangle   rectangle )
		{
			Point a,b,c,d;
			// Top
			a 			= new System.Drawing.Point( rectangle.Right, 	rectangle.Top );
			b 			= new System.Drawing.Point( rectangle.Left, 	rectangle.Top );
			pGraphics.DrawLine( pHighlight, b, a );
			// Right
			c 			= new System.Drawing.Point( rectangle.Right, 	rectangle.Bottom );
			d 			= new System.Drawing.Point( rectangle.Right, 	rectangle.Top );
			pGraphics.DrawLine( pLolight, d, c );
			// Bottom	
			a 			= new System.Drawing.Point( rectangle.Left,		rectangle.Bottom );
			b 			= new System.Drawing.Point( rectangle.Right, 	rectangle.Bottom );
			pGraphics.DrawLine( pLolight, b, a );
			// Left
			c 			= new System.Drawing.Point( rectangle.Left,		rectangle.Top );
			d 			= new System.Drawing.Point( rectangle.Left,		rectangle.Bottom );
			pGraphics.DrawLine( pHighlight, d, c );
		}
		public static void DrawXorLine( 
			Graphics	pGraphics,
			Color		colour,
			Point		pointStart,
			Point		pointEnd )
		{
			DrawXorLine( pGraphics, colour, pointStart.X, pointStart.Y, pointEnd.X, pointEnd.Y );
		}
		/// <summary>
		/// Draws from the start to the end point with the XOR raster operation on the device context
		/// of pGraphics, so drawing the same line twice removes it again. Needs Windows' gdi32.
		/// </summary>
		public static void DrawXorLine( 
			Graphics	pGraphics,
			Color		colour,
			int			nStartX,
			int			nStartY,
			int			nEndX,
			int			nEndY )
		{
			IntPtr hDC			= pGraphics.GetHdc();
			// ToWin32 turns the colour into the COLORREF value GDI expects; the one-pixel solid
			// pen made here is deleted below.
			IntPtr hPen			= CreatePen( PS_SOLID, 1, ColorTranslator.ToWin32( colour ) );
			IntPtr hOldPen		= SelectObject( hDC, hPen );
			int nOldMode		= SetROP2( hDC, R2_XORPEN );
			MoveToEx( hDC, nStartX, nStartY, IntPtr.Zero );
			LineTo( hDC, nEndX, nEndY );
			// The old mix mode and pen are restored before the new pen is deleted, because a GDI
			// pen still selected into a device context should not be deleted. ReleaseHdc comes
			// last, and the Graphics must not draw while the handle is held.
			SetROP2( hDC, nOldMode );
			SelectObject( hDC, hOldPen );
			DeleteObject( hPen );
			pGraphics.ReleaseHdc( hDC );
		}
		/// <summary>
		/// GDI's solid pen style and the XOR mix mode passed to SetROP2.
		/// </summary>
		private const int PS_SOLID = 0;
		private const int R2_XORPEN = 7;
		[DllImport( "gdi32.dll" )]
		private static extern IntPtr CreatePen( int nPenStyle, int nWidth, int nColour );
		[DllImport( "gdi32.dll" )]
		private static extern IntPtr SelectObject( IntPtr hDC, IntPtr hObject );
		[DllImport( "gdi32.dll" )]
		private static extern int SetROP2( IntPtr hDC, int nDrawMode );
		[DllImport( "gdi32.dll" )]
		private static extern bool MoveToEx( IntPtr hDC, int nX, int nY, IntPtr pPoint );
		[DllImport( "gdi32.dll" )]
		private static extern bool LineTo( IntPtr hDC, int nX, int nY );
		[DllImport( "gdi32.dll" )]
		private static extern bool DeleteObject( IntPtr hObject );
		private GraphicsHelpers()
		{
		}
	}
}
