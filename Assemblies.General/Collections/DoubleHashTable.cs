using System;
using System.Collections;

namespace Assemblies.General.Collections
{
	/// <summary>
	/// DoubleHashTable extends the functionality of the .Net System.Collections.Hashtable
	/// class to allow mapping and look up in both directions. An instance of DoubleHashTable
	/// supports both of the forms "a == b" and "b == a". There is no ambiguity, such as 
	/// "a == b" and "b == a" meaning different things.
	/// </summary>
	public class DoubleHashTable
	{
		/// <summary>
		/// We just use two of .Net's HashTables, one for each direction of the map.
		/// </summary>
		public DoubleHashTable()
		{
			m_pmapTo = new Hashtable();
			m_pmapFrom = new Hashtable();
		}

		/// <summary>
		/// Set() allows object1 to be mapped to object2, and allows object2 to
		/// be mapped to object1. Unlike Hashtable.Add(), Set() first removes
		/// an existing mapping.
		/// </summary>
		public void Set(object object1, object object2)
		{
			// Removing first lets a key be re-mapped, where Hashtable.Add would throw on a
			// duplicate. The old partner's reverse entry goes with it.
			if (m_pmapTo.Contains(object1))
			{
				m_pmapFrom.Remove(m_pmapTo[object1]);
				m_pmapTo.Remove(object1);
			}
			if (m_pmapFrom.Contains(object2))
			{
				m_pmapTo.Remove(m_pmapFrom[object2]);
				m_pmapFrom.Remove(object2);
			}

			m_pmapTo.Add(object1, object2);
			m_pmapFrom.Add(object2, object1);
		}

		/// <summary>
		/// Remove() removes the mapping between objects, if such a mapping
		/// exists. psObject is the object to be removed, in both its roles,
		/// and the object it maps to is also removed.
		/// </summary>
		public void Remove(object psObject)
		{
			object to = null, from = null;

			// The "to" side is checked first, so an object present in both roles loses only its
			// "to" mapping in one call. An object that is absent does nothing.
			if (m_pmapTo.Contains(psObject))
			{
				to = m_pmapTo[psObject];
				m_pmapTo.Remove(psObject);
				m_pmapFrom.Remove(to);
			}
			else if (m_pmapFrom.Contains(psObject))
			{
				from = m_pmapFrom[psObject];
				m_pmapFrom.Remove(psObject);
				m_pmapTo.Remove(from);
			}
		}

		/// <summary>
		/// Clear() removes all mappings from a DoubleHashTable.
		/// </summary>
		public void Clear()
		{
			m_pmapFrom.Clear();
			m_pmapTo.Clear();
		}

		/// <summary>
		/// Lookup() takes psObject and returns its double.
		/// </summary>
		public object Lookup(object psObject)
		{
			object pReturnValue;
			// The "to" side wins when psObject is in both maps. An object in neither gives null,
			// because the Hashtable indexer returns null.
			if (m_pmapTo.Contains(psObject))
				pReturnValue = m_pmapTo[psObject];
			else
				pReturnValue = m_pmapFrom[psObject];

			return pReturnValue;
		}

		/// <summary>
		/// KeysTo is the collection of objects from the "a" in the forms "a == b"
		/// AND "b == a".
		/// </summary>
		public System.Collections.ICollection KeysTo
		{
			// This is the live key collection, not a copy: it follows later Set and Remove calls,
			// and enumerating it while the table changes throws.
			get { return this.m_pmapTo.Keys; }
		}

		/// <summary>
		/// ValuesFrom is the collection of objects from the "b" in the forms "a == b"
		/// AND "b == a".
		/// </summary>
		public System.Collections.ICollection ValuesFrom
		{
			get { return this.m_pmapFrom.Keys; }
		}

		private Hashtable m_pmapTo;
		private Hashtable m_pmapFrom;
	}
}
