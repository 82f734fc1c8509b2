using System;
using System.Collections;

namespace Assemblies.General.Collections
{
	/// <summary>
	/// StringToIndexHashTable inherits its functionality from .Net's HashTable
	/// class. Given means of adding and removed string-index pairs, the class
	/// provides lookup from String to Index, and it also provides its own list
	/// of strings.
	/// </summary>
	public class StringToIndexHashTable : Hashtable
	{
		/// <summary>
		/// Add() maps psString to nIndex.
		/// </summary>
		public void Add(string psString, Int32 nIndex)
		{
			base.Add(psString, nIndex);
			m_pasStrings = null;
		}

		/// <summary>
		/// Remove() removes the psString-to-index pair.
		/// </summary>
		public void Remove(string psString)
		{
			// Only this Add and this Remove clear the cached Strings array; changes made through
			// the base Hashtable members leave it as it was.
			base.Remove(psString);
			m_pasStrings = null;
		}

		public Int32 Get(string psString)
		{
			Int32 nReturnValue = 0;
			// A missing key yields null, and unboxing null to Int32 throws.
			nReturnValue = (Int32)(base[psString]);
			return nReturnValue;
		}

		/// <summary>
		/// Strings is the list of strings that are available in the hash table.
		/// </summary>
		public string[] Strings
		{
			get 
			{
				if (m_pasStrings == null)
				{
					m_pasStrings = new string[(base.Count)];
					base.Keys.CopyTo(m_pasStrings, 0);
				}
				return m_pasStrings;
			}
		}

		private string[] m_pasStrings;
	}
}
