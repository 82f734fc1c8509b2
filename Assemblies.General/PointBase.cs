/*
 * Base for point wrappers that exposes a protected m_point as Point, X and Y; only subclasses can
 * construct it.
 */
using System.Drawing;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for PointBase.
	/// </summary>
	public class PointBase
	{
		protected PointBase()
		{
		}
		public Point Point
		{
			get
			{
				return m_point;
			}
		}
		public int X
		{
			get
			{
				return m_point.X;
			}
		}
		public int Y
		{
			get
			{
				return m_point.Y;
			}
		}
		protected System.Drawing.Point m_point;
	}
}
