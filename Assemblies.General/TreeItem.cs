/*
 * Node of an ordered tree in which each item links to its parent and to its previous and next
 * siblings, while a parent keeps its first and last child plus a child count. The add and insert
 * methods splice an item into a sibling list and update the parent's first, last and count fields,
 * and Detach reverses that. Object carries an arbitrary payload, and Children copies the sibling
 * chain into a new list.
 */
using System;
using System.Collections;

namespace Assemblies.General
{
	/// <summary>
	/// Item in a tree that can be of any type. The only constraint of the type is that it 
	/// supports the Next, Previous, Parent operators (which this TreeItem does).
	/// </summary>
	public class TreeItem
	{
		public TreeItem()
		{
			m_pParent 		= null;
			m_pPrevious 	= null;
			m_pNext 		= null;
			m_pObject    	= null;
			m_pFirstChild	= null;
			m_pLastChild	= null;
			m_nChildren     = 0;
		}
		public virtual void AddFirstChild( TreeItem Child )
		{
			if( m_pFirstChild != null )
			{
				// InsertBefore takes the parent from the current first child, makes Child the
				// first child and raises the count.
				Child.InsertBefore( m_pFirstChild );
			} else {
				m_pLastChild = Child;
				m_pFirstChild = Child;
				Child.m_pParent = this;
				m_nChildren = 1;
			}			
		}
		public virtual void AddLastChild( TreeItem Child )
		{
			if( m_pLastChild != null )
			{
				Child.InsertAfter( m_pLastChild );
			} else {
				Child.m_pParent = this;
				m_pFirstChild = Child;
				m_pLastChild = Child;
				m_nChildren = 1;
			}
		}
		public virtual void Detach()
		{
			if( m_pParent != null )
			{
				// An only child clears both ends; otherwise the end pointer it occupied moves to
				// its neighbour.
				if( m_pParent.m_pLastChild == this 
					&& m_pParent.m_pFirstChild == this )
				{
					m_pParent.m_pLastChild = null;
					m_pParent.m_pFirstChild = null;
				} else if( m_pParent.m_pLastChild == this ) {
					m_pParent.m_pLastChild = m_pPrevious;
				} else if( m_pParent.m_pFirstChild == this ) {
					m_pParent.m_pFirstChild = m_pNext;
				}
				m_pParent.m_nChildren--;
				m_pParent = null;
			}
			if( m_pPrevious != null )
			{
				m_pPrevious.m_pNext = m_pNext;
			}
			if( m_pNext != null )
			{
				m_pNext.m_pPrevious = m_pPrevious;
			}
			m_pPrevious = null;
			m_pNext = null;
		}
		public virtual void InsertAfter( TreeItem Item )
		{
			// Both insert methods overwrite this item's own links without unlinking it, so an item
			// that is already in a list should be detached first.
			if( Item.Parent != null && Item.Parent.LastChild == Item )
			{
				Item.Parent.m_pLastChild = this;
			}
			m_pNext = Item.m_pNext;
			m_pPrevious = Item;
			Item.m_pNext = this;
			m_pParent = Item.m_pParent;
			if( m_pParent != null )
			{
				m_pParent.m_nChildren++;
			}
			if( m_pNext != null )
			{
				m_pNext.m_pPrevious = this;
			}
		}
		public virtual void InsertBefore( TreeItem Item )
		{
			if( Item.Parent != null && Item.Parent.FirstChild == Item )
			{
				Item.Parent.m_pFirstChild = this;
			}
			m_pParent = Item.m_pParent;
			m_pPrevious = Item.m_pPrevious;
			m_pNext = Item;
			Item.m_pPrevious = this;
			if( m_pPrevious != null )
			{
				m_pPrevious.m_pNext = this;
			}
			if( m_pParent != null )
			{
				m_pParent.m_nChildren++;
			}
		}
		public TreeItem Next
		{
			get { return m_pNext; }
		}
		public TreeItem Previous
		{
			get { return m_pPrevious; }
		}
		public TreeItem Parent
		{
			get { return m_pParent; }
		}
		public TreeItem FirstChild
		{
			get { return m_pFirstChild; }
		}
		public TreeItem LastChild
		{
			get { return m_pLastChild; }
		}
		public int ChildCount
		{
			get { return m_nChildren; }
		}
		public object Object
		{
			get { return m_pObject; }
			set { m_pObject = value; }
		}
		public ArrayList Children
		{
		get
			{
				// A fresh list is built on each read, so changing it does not change the tree.
				ArrayList pacContents = new ArrayList();
				TreeItem pTreeItem = m_pFirstChild;
				while( pTreeItem != null )
				{
					pacContents.Add( pTreeItem );
					pTreeItem = pTreeItem.m_pNext;
				}
				return pacContents;
			}
		}
		private TreeItem m_pParent;
		private TreeItem m_pNext; 
		private TreeItem m_pPrevious;
		private TreeItem m_pFirstChild;
		private TreeItem m_pLastChild;
		private object m_pObject;
		private int m_nChildren;
	}
}
