/*
 * Tree metrics over TreeItem: Depth counts parent links and gives 0 for a root, and ChildCount
 * counts every descendant, not just direct children.
 */
namespace Assemblies.General
{
	/// <summary>
	/// Summary description for TreeItemHelpers.
	/// </summary>
	public class TreeItemHelpers
	{
		public static int Depth( Assemblies.General.TreeItem Item )
		{
			int nDepth = 0;
			while( Item != null ) 
			{ 
				nDepth++;
				Item = Item.Parent;
			}
			return nDepth - 1;
		}
		public static int ChildCount( Assemblies.General.TreeItem pParent )
		{
			int nCount = 0;

			TreeItem pTreeItemChild = pParent.FirstChild;
			while( pTreeItemChild != null ) 
			{ 
				nCount += ChildCount( pTreeItemChild );  
				pTreeItemChild = pTreeItemChild.Next;
			}
			// Example: a root with two children, one of which has three of its own, gives 3 + 0 +
			// 2 = 5.
			nCount += pParent.ChildCount;
			return nCount;
		}
		private TreeItemHelpers()
		{
		}
	}
}
