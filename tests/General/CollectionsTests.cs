/*
 * Checks the two-way maps in the helper library's collections: DoubleHashTable,
 * DoubleMapStringToInteger and StringToIndexHashTable. The tests pin down what happens when a key
 * or value is set again, how a removal affects both directions, which defaults come back on a
 * miss, and which exceptions a duplicate or a missing key raises.
 */
using System;
using Assemblies.General.Collections;
using Xunit;

namespace Tests.General
{
	public class CollectionsTests
	{
		[Fact]
		public void DoubleHashTableLooksUpBothWaysAndRemapsOnSet()
		{
			var pTable = new DoubleHashTable();
			pTable.Set( "a", 1 );
			pTable.Set( "b", 2 );
			Assert.Equal( 1, pTable.Lookup( "a" ) );
			Assert.Equal( "b", pTable.Lookup( 2 ) );
			Assert.Null( pTable.Lookup( "z" ) );
			// Re-pointing "a" from 1 to 3 also drops the reverse entry for 1.
			pTable.Set( "a", 3 );
			Assert.Equal( 3, pTable.Lookup( "a" ) );
			Assert.Null( pTable.Lookup( 1 ) );
			// Setting "c" to 3 takes 3 away from "a", leaving only "b" and "c" as keys.
			pTable.Set( "c", 3 );
			Assert.Null( pTable.Lookup( "a" ) );
			Assert.Equal( 2, pTable.KeysTo.Count );
		}

		[Fact]
		public void DoubleHashTableRemoveDropsBothSidesAndPrefersTheToSide()
		{
			var pTable = new DoubleHashTable();
			pTable.Set( "a", "b" );
			pTable.Set( "c", "a" );
			// With a→b and c→a, removing "a" drops the pair keyed by "a" and keeps c→a, so a
			// reverse lookup of "a" still gives "c".
			pTable.Remove( "a" );
			Assert.Null( pTable.Lookup( "b" ) );
			Assert.Equal( "c", pTable.Lookup( "a" ) );
			// Removing a key that is absent does not throw.
			pTable.Remove( 42 );
			pTable.Clear();
			Assert.Empty( pTable.ValuesFrom );
		}

		[Fact]
		public void DoubleMapStringToIntegerMapsBothWaysAndFallsBackToDefaults()
		{
			var pMap = new DoubleMapStringToInteger();
			pMap.Set( "one", 1 );
			pMap.Set( "two", 2 );
			Assert.Equal( 2, pMap.Get( "two", -1 ) );
			Assert.Equal( "one", pMap.Get( 1, "none" ) );
			Assert.Equal( -1, pMap.Get( "six", -1 ) );
			Assert.Equal( "none", pMap.Get( 6, "none" ) );
			Assert.Equal( 2, pMap.Strings.Length );
			// Removal works by either side: one call by integer and one by string empty the map.
			pMap.Remove( 1 );
			pMap.Remove( "two" );
			Assert.Empty( pMap.Strings );
			Assert.Empty( pMap.Integers );
			Assert.Equal( "none", pMap.Get( 2, "none" ) );
		}

		[Fact]
		public void DoubleMapStringToIntegerRefusesASecondSetOfTheSameKey()
		{
			var pMap = new DoubleMapStringToInteger();
			pMap.Set( "one", 1 );
			// Unlike DoubleHashTable, a repeated string or a repeated integer throws instead of
			// remapping.
			Assert.Throws<ArgumentException>( () => pMap.Set( "one", 5 ) );
			Assert.Throws<ArgumentException>( () => pMap.Set( "uno", 1 ) );
		}

		[Fact]
		public void StringToIndexHashTableKeepsItsStringListCurrent()
		{
			var pTable = new StringToIndexHashTable();
			pTable.Add( "a", 4 );
			Assert.Equal( new[] { "a" }, pTable.Strings );
			pTable.Add( "b", 7 );
			Assert.Equal( 7, pTable.Get( "b" ) );
			Assert.Equal( 2, pTable.Strings.Length );
			pTable.Remove( "a" );
			Assert.Equal( new[] { "b" }, pTable.Strings );
			// A removed string is not answered with a default: Get throws.
			Assert.Throws<NullReferenceException>( () => pTable.Get( "a" ) );
		}
	}
}
