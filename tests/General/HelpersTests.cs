/*
 * Tests the General helpers by building small inputs and checking exact outputs. The helpers
 * covered are array joining and resizing, string parsing, splitting and joining, backslash-based
 * path splitting, directory listing, bit flags, a growable byte buffer, a line-loading text file
 * and a linked tree. Edge cases include empty, null, out-of-range and missing inputs. No test
 * shares state with another. The file-system test works in a fresh GUID-named temp folder and
 * deletes it in finally, so a failed assertion leaves nothing behind.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Assemblies.General;
using Xunit;

namespace Tests.General
{
	public class HelpersTests
	{
		[Fact]
		public void ArrayHelpersAddJoinsAndResizeKeepsTheFront()
		{
			// Add returns an untyped array, so it is cast back; the result is the first array's
			// items followed by the second's.
			var aJoined = (int[])ArrayHelpers.Add( new[] { 1, 2 }, new[] { 3, 4, 5 } );
			Assert.Equal( new[] { 1, 2, 3, 4, 5 }, aJoined );
			Assert.Equal( new[] { 1, 2, 3 }, (int[])ArrayHelpers.Resize( aJoined, 3 ) );
			// Growing pads with the element default, here null, while shrinking to 3 keeps the
			// front items.
			Assert.Equal( new[] { "a", null }, (string[])ArrayHelpers.Resize( new[] { "a" }, 2 ) );
			Assert.Throws<ArgumentOutOfRangeException>( () => ArrayHelpers.Resize( aJoined, -1 ) );
		}

		[Fact]
		public void StringHelpersParseIntKeepsTheValueOnFailure()
		{
			int n = 7;
			// ParseInt writes n only on success, so n stays 42 after the later failures;
			// "99999999999" fails because it exceeds int.MaxValue (2147483647).
			Assert.True( StringHelpers.ParseInt( "42", ref n ) );
			Assert.Equal( 42, n );
			Assert.False( StringHelpers.ParseInt( "4x", ref n ) );
			Assert.False( StringHelpers.ParseInt( null, ref n ) );
			Assert.False( StringHelpers.ParseInt( "99999999999", ref n ) );
			Assert.Equal( 42, n );
		}

		/// <summary>
		/// An empty field between or after a comma is kept, so "a," gives two fields, yet an empty
		/// input gives no fields rather than one empty one.
		/// </summary>
		[Theory]
		[InlineData( "a,,b", new[] { "a", "", "b" } )]
		[InlineData( "a,", new[] { "a", "" } )]
		[InlineData( ",", new[] { "", "" } )]
		[InlineData( "", new string[ 0 ] )]
		[InlineData( "abc", new[] { "abc" } )]
		public void StringHelpersSplitKeepsEmptyFields( string sString, string[] asExpected )
		{
			Assert.Equal( asExpected, StringHelpers.Split( sString, ',' ) );
		}

		[Fact]
		public void StringHelpersBuildFromArrayDelimitsBetweenItemsAndCutsTheCount()
		{
			var asItems = new[] { "a", "b", "c" };
			var paItems = new ArrayList( asItems );
			Assert.Equal( "a, b, c", StringHelpers.BuildFromArray( asItems, ", " ) );
			// Start 1 with count 5 on three items is cut to the two that remain, giving "b,c"; the
			// delimiter goes only between items.
			Assert.Equal( "b,c", StringHelpers.BuildFromArray( paItems, 1, 5, ',' ) );
			Assert.Equal( "a;b;c", StringHelpers.BuildFromArray( paItems, ";" ) );
			Assert.Equal( "c", StringHelpers.BuildFromArray( asItems, 2, 1, '-' ) );
			// An empty list joins to an empty string, not null.
			Assert.Equal( "", StringHelpers.BuildFromArray( new ArrayList(), ',' ) );
		}

		[Fact]
		public void FileNameHelpersSplitAtBackslashesOnly()
		{
			Assert.Equal( "a.txt", FileNameHelpers.GetFileName( "C:\\dir\\a.txt" ) );
			Assert.Equal( "", FileNameHelpers.GetFileName( "C:\\dir\\" ) );
			// Only backslashes separate parts, so a forward-slash path comes back whole as the
			// name.
			Assert.Equal( "x/y", FileNameHelpers.GetFileName( "x/y" ) );
			// The title drops only the last extension, and the dot in the folder "d.d" is ignored;
			// ".profile" has an empty title.
			Assert.Equal( "a.tar", FileNameHelpers.GetFileTitle( "C:\\d.d\\a.tar.gz" ) );
			Assert.Equal( "", FileNameHelpers.GetFileTitle( ".profile" ) );
			Assert.Equal( "C:\\dir", FileNameHelpers.GetFileDirectory( "C:\\dir\\a.txt" ) );
			Assert.Equal( "", FileNameHelpers.GetFileDirectory( "a.txt" ) );
			Assert.Equal( "gz", FileNameHelpers.GetFileExtension( "a.tar.gz" ) );
			Assert.Equal( "", FileNameHelpers.GetFileExtension( "a." ) );
			// The only dot here is in the folder, so the extension is empty.
			Assert.Equal( "", FileNameHelpers.GetFileExtension( "C:\\d.d\\a" ) );
		}

		[Fact]
		public void FileSystemHelpersListBareNamesDirectoriesFirst()
		{
			string sDir = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
			Directory.CreateDirectory( Path.Combine( sDir, "sub" ) );
			File.WriteAllText( Path.Combine( sDir, "a.txt" ), "a" );
			File.WriteAllText( Path.Combine( sDir, "b.log" ), "b" );
			try
			{
				// The first flag asks for files and the second for directories. Directories come
				// first, but file order is not fixed, hence the OrderBy below.
				string[] asAll = FileSystemHelpers.ListFiles( sDir, true, true );
				Assert.Equal( "sub", asAll[ 0 ] );
				Assert.Equal( new[] { "a.txt", "b.log" }, new[] { asAll[ 1 ], asAll[ 2 ] }.OrderBy( s => s ) );
				Assert.Equal( new[] { "sub" }, FileSystemHelpers.ListFiles( sDir, false, true ) );
				Assert.Equal( new[] { "a.txt" }, FileSystemHelpers.ListFiles( sDir, "*.txt", true, false ) );
				// The pattern filters directories as well as files: "*b*" matches both "sub" and
				// "b.log".
				Assert.Equal( new[] { "sub", "b.log" }, FileSystemHelpers.ListFiles( sDir, "*b*", true, true ) );
				// Asking for neither kind, or listing a missing folder, gives null rather than an
				// empty array.
				Assert.Null( FileSystemHelpers.ListFiles( sDir, false, false ) );
				Assert.Null( FileSystemHelpers.ListFiles( sDir, "*", false, false ) );
				Assert.Null( FileSystemHelpers.ListFiles( Path.Combine( sDir, "none" ), true, true ) );
				Assert.True( FileSystemHelpers.IsDirectory( Path.Combine( sDir, "sub" ) ) );
				Assert.False( FileSystemHelpers.IsDirectory( Path.Combine( sDir, "a.txt" ) ) );
				Assert.False( FileSystemHelpers.IsDirectory( Path.Combine( sDir, "none" ) ) );
			}
			finally
			{
				Directory.Delete( sDir, true );
			}
		}

		[Fact]
		public void FlagSetTestsAnyBitAndSetsBits()
		{
			// IsSet is true when any bit overlaps: 5&6 = 4 but 5&2 = 0; Set ORs the bits, 5|2 = 7.
			Assert.True( FlagSet.IsSet( 5, 6 ) );
			Assert.False( FlagSet.IsSet( 5, 2 ) );
			Assert.Equal( 7, FlagSet.Set( 5, 2 ) );
		}

		[Fact]
		public void DataBufferAppendsGrowsInBlocksAndRemovesFromTheStart()
		{
			// With block size 4, three bytes take a 4-byte array. Append's count takes only 4 and
			// 5, skipping 9, so five bytes need 8.
			var pBuffer = new DataBuffer( 4 );
			pBuffer.Append( new byte[] { 1, 2, 3 }, 3 );
			Assert.Equal( 4, pBuffer.Data.Length );
			pBuffer.Append( new byte[] { 4, 5, 9 }, 2 );
			Assert.Equal( 5, pBuffer.Size );
			Assert.Equal( 8, pBuffer.Data.Length );
			// Removing from the start shifts the remaining bytes 3,4,5 to index 0.
			pBuffer.RemoveFromStart( 2 );
			Assert.Equal( new byte[] { 3, 4, 5 }, new ArraySegment<byte>( pBuffer.Data, 0, pBuffer.Size ) );
			// Setting Size to 8 on an 8-byte array still grows it to 12 and keeps the data at the
			// front; likewise Size 1024 gets 2048 by default.
			pBuffer.Size = 8;
			Assert.Equal( 12, pBuffer.Data.Length );
			Assert.Equal( 3, pBuffer.Data[ 0 ] );
			// Removing more than Size empties the buffer instead of throwing.
			pBuffer.RemoveFromStart( 20 );
			Assert.Equal( 0, pBuffer.Size );
			pBuffer.Clear();
			Assert.Null( pBuffer.Data );
			Assert.Equal( 2048, new DataBuffer() { Size = 1024 }.Data.Length );
			// A zero block size throws exactly Exception, since Assert.Throws rejects derived
			// types.
			Assert.Throws<Exception>( () => new DataBuffer( 0 ) );
		}

		[Fact]
		public void LoadedTextFileReadsLinesAndStaysUnloadedOnFailure()
		{
			string sPath = Path.GetTempFileName();
			File.WriteAllLines( sPath, new[] { "first", "second" } );
			var pFile = new LoadedTextFile();
			Assert.False( pFile.Loaded );
			Assert.Equal( 0, pFile.LineCount );
			pFile.Load( sPath );
			// Load keeps the lines in memory, so deleting the file afterwards leaves them
			// readable.
			File.Delete( sPath );
			Assert.True( pFile.Loaded );
			Assert.Equal( 2, pFile.LineCount );
			Assert.Equal( "second", pFile[ 1 ] );
			Assert.Throws<ArgumentOutOfRangeException>( () => pFile[ 2 ] );
			var pMissing = new LoadedTextFile();
			// A failed load throws and leaves the object unloaded.
			Assert.Throws<FileNotFoundException>( () => pMissing.Load( sPath ) );
			Assert.False( pMissing.Loaded );
		}

		[Fact]
		public void TreeItemLinksChildrenAndTreeItemHelpersCountThem()
		{
			TreeItem pRoot = new TreeItem(), pA = new TreeItem(), pB = new TreeItem(), pC = new TreeItem();
			pRoot.AddLastChild( pB );
			// AddFirstChild puts A ahead of the earlier B, and C goes last, giving A, B, C.
			pRoot.AddFirstChild( pA );
			pRoot.AddLastChild( pC );
			Assert.Equal( new[] { pA, pB, pC }, pRoot.Children.ToArray() );
			Assert.Same( pC, pRoot.LastChild );
			for( int n = 0; n < 3; n++ )
				pB.AddLastChild( new TreeItem() );
			// The helper counts all descendants, 3 children plus B's 3 = 6, while the ChildCount
			// property checked later counts direct children only.
			Assert.Equal( 6, TreeItemHelpers.ChildCount( pRoot ) );
			// Depth counts from the root at 0, so B's child is at 2; null gives -1.
			Assert.Equal( 2, TreeItemHelpers.Depth( pB.FirstChild ) );
			Assert.Equal( -1, TreeItemHelpers.Depth( null ) );
			// Detach relinks the parent's first and last child and the siblings, so after C and A
			// leave, B is both ends with no Previous.
			pC.Detach();
			pA.Detach();
			Assert.Same( pB, pRoot.FirstChild );
			Assert.Same( pB, pRoot.LastChild );
			Assert.Equal( 1, pRoot.ChildCount );
			Assert.Null( pB.Previous );
			Assert.Null( pA.Parent );
			// InsertAfter and InsertBefore place the item next to B under B's parent.
			pA.InsertAfter( pB );
			Assert.Same( pA, pRoot.LastChild );
			pC.InsertBefore( pB );
			Assert.Same( pC, pRoot.FirstChild );
			Assert.Equal( new[] { pC, pB, pA }, pRoot.Children.ToArray() );
			pB.Detach();
			Assert.Same( pA, pC.Next );
			Assert.Equal( 2, pRoot.ChildCount );
		}
	}

}
