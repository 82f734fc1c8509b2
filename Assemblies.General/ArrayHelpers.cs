using System;
using System.Diagnostics;
namespace Assemblies.General
{
	/// <summary>
	/// ArrayHelpers is a collection of methods that facilitate working with .Net and C#
	/// variable-size arrays.
	/// </summary>
	public class ArrayHelpers
	{
		/// <summary>
		/// Add is similar to VB7's Array.Add(), but it takes two array arguments
		/// instead of a single element argument.
		/// </summary>
		public static Array Add(Array paFirst, Array paSecond)
		{
			Array aReturnValue = null;
			Type ElementType1 = null, ElementType2 = null;

			ElementType1 = paFirst.GetType().GetElementType();
			ElementType2 = paSecond.GetType().GetElementType();
			// Debug.Assert only runs in debug builds. The result always takes paFirst's element
			// type.
			Debug.Assert(ElementType1.Equals(ElementType2));

			// Lengths 2 and 3 give 5 slots, and paSecond's elements start at index 2.
			aReturnValue = Array.CreateInstance(ElementType1, paFirst.Length + paSecond.Length);
			Array.Copy(paFirst, 0, aReturnValue, 0, paFirst.Length);
			Array.Copy(paSecond, 0, aReturnValue, paFirst.Length, paSecond.Length);

			return aReturnValue;
		}

		/// <summary>
		/// ArrayHelpers.Resize() is similar to VB7's Array.Resize(), but it handles
		/// String arrays and all other array types.
		/// </summary>
		public static Array Resize(Array paArray, int nNewSize)
		{
			Array aReturnValue = null;
			Type ElementType = null;

			ElementType = paArray.GetType().GetElementType();

			// A negative nNewSize makes CreateInstance throw.
			aReturnValue = Array.CreateInstance(ElementType, nNewSize);
			// Shrinking from 5 to 3 keeps elements 0 to 2. Growing leaves the new slots at the
			// element type's default value.
			Array.Copy(paArray, 0, aReturnValue, 0, Math.Min(nNewSize, paArray.Length));

			return aReturnValue;
		}

		/// <summary>
		/// Since all of its other methods are class methods, the only reason to instantiate
		/// ArrayHelpers would be to access its other methods.
		/// </summary>
		private ArrayHelpers() { }
	}

}
