namespace Assemblies.General
{
	/// <summary>
	/// Summary description for LoadedClass.
	/// </summary>
	public class LoadedClass
	{
		/// <summary>
		/// Derived classes set m_fLoaded; Loaded only reports it.
		/// </summary>
		public LoadedClass()
		{
			m_fLoaded = false;
		}
		public bool Loaded
		{
			get { return m_fLoaded; }
		}
		protected bool m_fLoaded;
	}
}
