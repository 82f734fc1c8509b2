namespace Assemblies.General
{
	/// <summary>
	/// Description of MemoryHelpers.
	/// </summary>
	public class MemoryHelpers
	{
		/// <summary>
		/// Private constructor: no instance can be created, and there are no members.
		/// </summary>
		private	MemoryHelpers()
		{
		}
	}
}
