using System;
using System.Windows.Forms;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for ListBoxHelpers.
	/// </summary>
	public class ListBoxHelpers
	{
		/// <summary>
		/// An index outside the items returns an empty string instead of throwing; the text follows
		/// the list box's display formatting.
		/// </summary>
		public static string GetItemText( ListBox ListBox, long nItem )
		{
			// It is an error to request text from an item that does not exist.  
			ListBox.ObjectCollection pObjects = ListBox.Items;
			if( pObjects == null || nItem < 0 || nItem >= pObjects.Count )
			{
				return "";
			}
			return ListBox.GetItemText( pObjects[ (int)nItem ] );
		}
		private	ListBoxHelpers()
		{
		}
	}
}
