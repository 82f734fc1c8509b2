/*
 * Bit-mask helpers: IsSet is true when any bit of nFlag is present, and Set returns both masks
 * ORed together.
 */
namespace Assemblies.General
{
	/// <summary>
	/// Description of FlagSet.
	/// </summary>
	public class FlagSet
	{
		public static bool IsSet( long nFlags, long nFlag )
		{
			return ( nFlags & nFlag ) != 0;
		}
		public static long Set( long nFlags, long nFlag )
		{
			return nFlags | nFlag;
		}
		private FlagSet()
		{
		}
	}
}
