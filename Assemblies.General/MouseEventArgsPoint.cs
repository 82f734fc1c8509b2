/*
 * Copies a mouse event's X and Y, which are client coordinates, into a Point.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for MouseEventArgsPoint.
	/// </summary>
	public class MouseEventArgsPoint : Assemblies.General.PointBase
	{
		public static Point Get( MouseEventArgs pArgs )
		{
			return new System.Drawing.Point( pArgs.X, pArgs.Y );
		}
	}
}
