/*
 * Growable byte buffer where Size counts the valid bytes while the backing array grows in whole
 * blocks and never shrinks until Clear drops it. Append and the Size setter grow it through
 * Allocate, and RemoveFromStart shifts the remaining bytes to the front.
 */
using System;

namespace Assemblies.General
{
	/// <summary>
	/// Dynamically sizeable memory buffer. Size specifies the number of valid bytes.
	/// Allocation is made in multiples of a block size.
	/// </summary>
	public class DataBuffer
	{
		public DataBuffer( int nBlockSize )
		{
			if( nBlockSize == 0 )
			{
				throw new Exception( "Assemblies::General::DataBuffer(int nBlockSize) - block size cannot be zero" );
			}
			m_nSize 		= 0;
			m_nAllocated 	= 0;
			m_nBlockSize = nBlockSize;
			m_abBuffer   = null;
		}
		public DataBuffer()
		{
			m_nSize 		= 0;
			m_nAllocated 	= 0;
			m_abBuffer   	= null;
			m_nBlockSize 	= 1024;
		}
		public byte[] Data
		{
			get 
			{ 
				return m_abBuffer; 
			}
			set 
			{
				// Copies into the existing array, so a buffer must already be allocated through
				// Size or Append and be long enough for value.
				value.CopyTo( m_abBuffer, 0 );
			}
		}
		public int Size
		{
			get 
			{ 
				return m_nSize; 
			}
			set 
			{
				Allocate( value );
				m_nSize = value;
			}
		}
		public void Append( byte[] abBuffer, int nSize )
		{
			int nStart = m_nSize;
			Allocate( m_nSize + nSize );
			Array.Copy( abBuffer, 0, m_abBuffer, nStart, nSize );
			m_nSize = m_nSize + nSize;
		}
		public void RemoveFromStart( int nBytesToRemove )
		{
			if( nBytesToRemove >= m_nSize )
			{
				m_nSize = 0;
			} else {
				Array.Copy( m_abBuffer, nBytesToRemove, m_abBuffer, 0, m_nSize - nBytesToRemove );
				m_nSize -= nBytesToRemove;
			}
		}
		public void Clear()
		{
			m_nSize = 0;
			m_nAllocated = 0;
			m_abBuffer = null;
		}
		private void Allocate( int nLength )
		{
			byte[] pabNew = null;
			// Rounds up to the next block boundary and adds a full block even when the length is
			// already a multiple: with 1024-byte blocks, 1000 becomes 1024 and 1024 becomes 2048.
			nLength = nLength + ( m_nBlockSize - ( nLength % m_nBlockSize ) );
			if( nLength > m_nAllocated )
			{
				m_nAllocated = nLength;
				if( m_abBuffer == null )
				{
					m_abBuffer = new byte[ nLength ];
					m_abBuffer.Initialize();
				} else {
					pabNew = new byte[ nLength ];
					pabNew.Initialize();
					// Only the first m_nSize valid bytes are carried over to the larger array.
					Array.Copy( m_abBuffer, 0, pabNew, 0, m_nSize );
					m_abBuffer = pabNew;
				}
			}
		}
		private byte[]  m_abBuffer;
		private int 	m_nSize;
		private int 	m_nAllocated;  // Size of allocated memory
		private int 	m_nBlockSize;
	}
}
