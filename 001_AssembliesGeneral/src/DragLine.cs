using System;
namespace Assemblies.General
{
	/// <summary>
	/// DragLine is a simple and easy to use control for stretching dotted vertical
	/// or horizontal lines over a Control.
	/// </summary>
	public partial class DragLine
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
