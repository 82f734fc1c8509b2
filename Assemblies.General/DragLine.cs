using System;
using System.Runtime.InteropServices;
namespace Assemblies.General
{
	/// <summary>
	/// The Win32 POINT structure.
	/// </summary>
	[StructLayout( LayoutKind.Sequential )]
	public struct tagPOINT
	{
		public int x;
		public int y;
	}

	/// <summary>
	/// DragLine is a simple and easy to use control for stretching dotted vertical
	/// or horizontal lines over a Control.
	/// </summary>
	public class DragLine
	{
		/// <summary>
		/// Dragging can be in an aberrant state at any time we set up the system,
		/// such as being at default or in mid-drag, so the constructor resets it.
		/// </summary>
		public DragLine()
		{
			Reset();
		}

		/// <summary>
		/// Puts the drag state back at rest: no handles, both points zero, not dragging.
		/// </summary>
		private void Reset()
		{
			m_hWndControl	= IntPtr.Zero;
			m_hDC			= IntPtr.Zero;
			m_hPen			= IntPtr.Zero;
			m_hOldPen		= IntPtr.Zero;
			m_pointStart	= new tagPOINT();
			m_pointEnd		= new tagPOINT();
			m_fDragging		= false;
		}

		/// <summary>
		/// These handles are plain IntPtr values, so the garbage collector never frees the native
		/// objects behind them; whatever creates them has to release them.
		/// </summary>
		private IntPtr m_hWndControl; // Window handle for the control getting dragged on.
		private IntPtr m_hDC; // Device context for the window
		private IntPtr m_hPen;
		private IntPtr m_hOldPen;
        private tagPOINT m_pointStart;
        private tagPOINT m_pointEnd;
		private bool m_fDragging;

	}
}
