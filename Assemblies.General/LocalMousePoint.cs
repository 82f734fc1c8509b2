/*
 * Converts the current screen cursor position into client coordinates of the given control.
 */
using System.Windows.Forms;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for LocalMousePoint.
	/// </summary>
	public class LocalMousePoint : Assemblies.General.PointBase
	{
		public static System.Drawing.Point Get( System.Windows.Forms.Control pControl )
		{
			return pControl.PointToClient( Cursor.Position );
		}
	}
}
