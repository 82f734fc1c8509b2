/*
 * String parsing and joining helpers. ParseInt reports success instead of throwing, and Split cuts
 * on a single character and keeps empty fields. The BuildFromArray overloads join a range of an
 * ArrayList or string array with a string or char delimiter, and the two-argument forms cover the
 * whole collection.
 */
using System;
using System.Collections;
using System.Text;

namespace Assemblies.General
{
	/// <summary>
	/// Summary description for StringHelpers.
	/// </summary>
	public class StringHelpers
	{
		public static bool ParseInt( 
			string psString, 
			ref int rnInteger )
		{
			// Any parse failure, whether null, bad format or overflow, returns false and leaves
			// rnInteger as the caller passed it.
			try
			{
				rnInteger = int.Parse( psString );
				return true;
			}
			catch( Exception )
			{
				return false;
			}
		}
		public static string[] Split( string sString, char cDelimiter ) 
		{
			int nStart = 0;
			ArrayList psReturn = new ArrayList();
			int nPos = sString.IndexOf( cDelimiter, nStart );
			// Each delimiter ends a field, so adjacent delimiters give an empty field and a
			// trailing delimiter adds an empty last field: "a,,b" gives a, empty, b, and "a,"
			// gives a and empty. An empty string gives an empty array.
			while( nPos >= 0 && nStart < sString.Length )
			{
				if( nStart == nPos )
				{
					psReturn.Add( "" );
				} else {
					psReturn.Add( sString.Substring( nStart, nPos - nStart ) ); 
				}
				nStart = nPos + 1;
				if( nStart < sString.Length )
				{
					nPos = sString.IndexOf( cDelimiter, nStart );
				} else {
					psReturn.Add( "" ); 
				}
			}
			// Text after the last delimiter, or the whole string when there is no delimiter,
			// becomes the final field.
			if( nStart < sString.Length )
			{
				psReturn.Add( sString.Substring( nStart ) );
			}
			return (string[])psReturn.ToArray( typeof( string ) );
		}
		public static string BuildFromArray( 
			ArrayList	papsStrings,
			string		psDelimiter )
		{
			return BuildFromArray( papsStrings, 0, papsStrings.Count, psDelimiter );
		}
		public static string BuildFromArray( 
			ArrayList	papsStrings,
			int			nStart,
			int			nCount,
			string		psDelimiter )
		{
			StringBuilder psReturn = new StringBuilder();
			// The range is clamped to the collection's end, and the delimiter goes only between
			// items: a, b, c with nStart 1 and nCount 5 gives "b,c" with a comma.
			int nLast = Math.Min( nStart + nCount, papsStrings.Count );
			for( int nIndex = nStart; nIndex < nLast; nIndex++ )
			{
				if( nIndex > nStart )
				{
					psReturn.Append( psDelimiter ); // Use of string for delimit causes string to be built! Better to use string with char. 
				}
				// Items are appended through StringBuilder.Append(object), so entries that are not
				// strings contribute their ToString text.
				psReturn.Append( papsStrings[ nIndex ] );
			}
			return psReturn.ToString();
		}
		public static string BuildFromArray( 
			string[]	apsStrings,
			string		psDelimiter )
		{
			return BuildFromArray( apsStrings, 0, apsStrings.Length, psDelimiter );
		}
		public static string BuildFromArray( 
			string[]	apsStrings,
			int			nStart,
			int			nCount,
			string		psDelimiter )
		{
			StringBuilder psReturn = new StringBuilder();
			int nLast = Math.Min( nStart + nCount, apsStrings.Length );
			for( int nIndex = nStart; nIndex < nLast; nIndex++ )
			{
				if( nIndex > nStart )
				{
					psReturn.Append( psDelimiter ); // Use of string for delimit causes string to be built! Better to use string with char. 
				}
				psReturn.Append( apsStrings[ nIndex ] );
			}
			return psReturn.ToString();
		}
		public static string BuildFromArray( 
			ArrayList	papsStrings,
			char cDelimiter )
		{
			return BuildFromArray( papsStrings, 0, papsStrings.Count, cDelimiter );
		}
		public static string BuildFromArray( 
			ArrayList	papsStrings,
			int			nStart,
			int			nCount,
			char cDelimiter )
		{
			StringBuilder psReturn = new StringBuilder();
			// Same clamping and joining as the string-delimiter overloads, with a single char
			// placed between items.
			int nLast = Math.Min( nStart + nCount, papsStrings.Count );
			for( int nIndex = nStart; nIndex < nLast; nIndex++ )
			{
				if( nIndex > nStart )
				{
					psReturn.Append( cDelimiter );
				}
				psReturn.Append( papsStrings[ nIndex ] );
			}
			return psReturn.ToString();
		}
		public static string BuildFromArray( 
			string[]	apsStrings,
			char cDelimiter )
		{
			return BuildFromArray( apsStrings, 0, apsStrings.Length, cDelimiter );
		}
		public static string BuildFromArray( 
			string[]	apsStrings,
			int			nStart,
			int			nCount,
			char cDelimiter )
		{
			StringBuilder psReturn = new StringBuilder();
			int nLast = Math.Min( nStart + nCount, apsStrings.Length );
			for( int nIndex = nStart; nIndex < nLast; nIndex++ )
			{
				if( nIndex > nStart )
				{
					psReturn.Append( cDelimiter );
				}
				psReturn.Append( apsStrings[ nIndex ] );
			}
			return psReturn.ToString();
		}
		private	StringHelpers()
		{
		}
	}
}
