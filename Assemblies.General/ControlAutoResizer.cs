/*
 * Keeps child controls anchored to a container by moving or stretching them by the same amount
 * that the container's client area changes on each Resize. A constructor subscribes to the
 * container's Resize event and records its starting client size. Add appends a control and its
 * Direction flags to two parallel lists, and the shared index pairs them. Each resize works out
 * the width and height change against the stored size, stores the new size, and then applies the
 * change to each control according to its flags.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace Assemblies.General
{
	/// <summary>
	/// Description of ControlAutoResizer.
	/// </summary>
	public class ControlAutoResizer
	{
		/// <summary>
		/// Bit flags that can be combined: LEFT shifts the control horizontally, RIGHT widens it,
		/// TOP shifts it vertically and BOTTOM makes it taller.
		/// </summary>
		public enum Direction : int
		{
			NONE	= 0,
			LEFT	= 1,
			RIGHT	= 2,
			TOP		= 4,
			BOTTOM	= 8,
		}
		public ControlAutoResizer( Control pToTrack, Control pControl, Direction direction )
		{
			m_paControls 	= new ArrayList();
			m_paDirections 	= new ArrayList();
			m_paControls.Add( pControl );
			m_paDirections.Add( direction );
			pToTrack.Resize += new EventHandler( this.OnResize );
			m_sizeWindow = pToTrack.ClientSize; 
		}
		public ControlAutoResizer( Control pToTrack )
		{
			m_paControls 	= new ArrayList();
			m_paDirections 	= new ArrayList();
			pToTrack.Resize += new EventHandler( this.OnResize );
			m_sizeWindow = pToTrack.ClientSize; 
		}
		public void Add( Control pControl, Direction direction )
		{
			m_paControls.Add( pControl );
			m_paDirections.Add( direction );
		}
		protected void OnResize( object pSender, EventArgs pArgs )
		{
			Control pControl 	= null;
			Control pContainer	= null;
			pContainer = pSender as Control;
			// A hidden container, or a zero width or height, is skipped without updating the
			// stored size, so the next handled resize applies the whole change since the last
			// stored size; for example, going from 400x300 to 450x280 gives changes of +50 and
			// -20.
			if( pContainer != null && pContainer.Visible )
			{
				int nChangeX, nChangeY;
				Size size = pContainer.ClientSize;
				// For each control tracked, shift it by the same amount as the Resize has changed
				if( size.Width != 0 
					&& size.Height != 0 )
				{
					nChangeX = size.Width  - m_sizeWindow.Width;
					nChangeY = size.Height - m_sizeWindow.Height;
					m_sizeWindow = size;
					for( int nIndex = 0; nIndex < m_paControls.Count; nIndex++ )
					{
						pControl = m_paControls[ nIndex ] as Control;
						Direction direction = (Direction)m_paDirections[ nIndex ];
						if( FlagSet.IsSet( (int)direction, (int)Direction.LEFT	) )
						{
							pControl.Left 		= pControl.Left 	+ nChangeX;
						}
						if( FlagSet.IsSet( (int)direction, (int)Direction.RIGHT	) )
						{
							pControl.Width 		= pControl.Width 	+ nChangeX;
						}
						if( FlagSet.IsSet( (int)direction, (int)Direction.TOP	) )
						{
							pControl.Top 		= pControl.Top 		+ nChangeY;
						}
						if( FlagSet.IsSet( (int)direction, (int)Direction.BOTTOM) )
						{
							pControl.Height		= pControl.Height	+ nChangeY;
						}
					}
				}
			}
		}
		private ArrayList m_paControls;
		private ArrayList m_paDirections;
		private Size m_sizeWindow;
	}
}
