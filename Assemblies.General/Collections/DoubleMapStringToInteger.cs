using System;
using System.Collections;

namespace Assemblies.General.Collections
{
	/// <summary>
	/// DoubleMapStringToInteger is like the .Net HashTable, but it allows lookups
	/// in both directions: from String to Integer, and from Integer to String.
	/// </summary>
	public class DoubleMapStringToInteger
	{
		/// <summary>
		/// We just use .Net's HashTable to implement the maps in both directions.
		/// </summary>
		public DoubleMapStringToInteger()
		{
			m_pasStrings = null;
			m_anIntegers = null;
			m_phashtableStringToInteger = new Hashtable();
			m_phashtableIntegerToString = new Hashtable();
		}

		/// <summary>
		/// Set() sets both the String-to-Integer lookup and the Integer-to-String lookup. 
		/// </summary>
		public void Set(string psString, Int32 nValue)
		{
			// Both cached key arrays are dropped on every change, so the next Strings or Integers
			// read rebuilds them.
			m_pasStrings = null;
			m_anIntegers = null;
			// Hashtable.Add throws ArgumentException on a key that is already present, so neither
			// a string nor an integer can be set twice. The integer is checked first, so a refused
			// Set changes neither map.
			if (m_phashtableIntegerToString.Contains(nValue))
				throw new ArgumentException("Item has already been added.", "nValue");
			m_phashtableStringToInteger.Add(psString, nValue);
			m_phashtableIntegerToString.Add(nValue, psString);
		}

		/// <summary>
		/// Remove() removes both the String-to-Integer lookup and the Integer-to-String lookup.
		/// Since the two lookups are in the same instance of the class, only one parameter is needed.
		/// </summary>
		public void Remove(Int32 nValue)
		{
			string sString = null;

			m_pasStrings = null;
			m_anIntegers = null;
			if (!m_phashtableIntegerToString.Contains(nValue))
				return;
			sString = (string)(m_phashtableIntegerToString[nValue]);
			m_phashtableStringToInteger.Remove(sString);
			m_phashtableIntegerToString.Remove(nValue);
		}

		/// <summary>
		/// Remove() removes both the String-to-Integer lookup and the Integer-to-String lookup.
		/// Since the two lookups are in the same instance of the class, only one parameter is needed.
		/// </summary>
		public void Remove(string psString)
		{
			Int32 nValue;
			m_pasStrings = null;
			m_anIntegers = null;
			if (!m_phashtableStringToInteger.Contains(psString))
				return;
			nValue = (Int32)m_phashtableStringToInteger[psString];
			m_phashtableStringToInteger.Remove(psString);
			m_phashtableIntegerToString.Remove(nValue);
		}

		public string Get(Int32 nValue, string psDefault)
		{
			string sReturnValue = null;

			// The indexer returns null for a missing key, which is why a null result means "use
			// psDefault".
			sReturnValue = (string)(m_phashtableIntegerToString[nValue]);

			if (sReturnValue == null)
				return psDefault;
			else
				return sReturnValue;
		}

		public Int32 Get(string psString, Int32 nDefault)
		{
			object pReturnValue = null;

			// The value is boxed, and a missing key yields null instead of an exception.
			pReturnValue = m_phashtableStringToInteger[psString];

			if (pReturnValue == null)
				return nDefault;
			else
				return (Int32)pReturnValue;
		}

		public string[] Strings
		{
			get 
			{
				// The same cached array goes to every caller until the next change, so writing to
				// it alters what later callers see. Hashtable gives no key order, so Strings and
				// Integers need not line up by index.
				if (m_pasStrings == null)
				{
					m_pasStrings = new string[(m_phashtableStringToInteger.Count)];
					m_phashtableStringToInteger.Keys.CopyTo(m_pasStrings, 0);
				}
				return m_pasStrings;
			}
		}

		public Int32[] Integers
		{
			get 
			{
				if (m_anIntegers == null)
				{
					m_anIntegers = new Int32[m_phashtableIntegerToString.Count];
					m_anIntegers.Initialize();
					m_phashtableIntegerToString.Keys.CopyTo(m_anIntegers, 0);
				}
				return m_anIntegers;
			}
		}

		private Hashtable m_phashtableStringToInteger;
		private Hashtable m_phashtableIntegerToString;
		private string[] m_pasStrings;
		private Int32[] m_anIntegers;
	}
}
