/*
 * Static helpers that walk a control's parent chain to find an enclosing form, measure the area
 * its children cover, and apply one FlatStyle to every button and group box below a control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Assemblies.General
{
	/// <summary>
	/// Description of FormHelpers.
	/// </summary>
	public class FormHelpers
	{
		public static Form MdiParentForm( Control pControl )
		{
			Form pParentForm = null;
			while( pControl != null )
			{
				pParentForm = null;
				try 
				{ 
					// For a control that is not a Form the cast yields null, the property read
					// throws, and the catch moves on to the parent; the loop stops at the first
					// MDI container.
					pParentForm = pControl as Form; 
					if( pParentForm.IsMdiContainer )
					{
						break;
					}
				}
				catch( System.Exception )
				{
				}
				pControl = pControl.Parent;
			}
			if( pControl != null )
			{
				return pParentForm;
			} else {
				return null;
			}
		}
		public static Form TopParentForm( Control pControl )
		{
			Form pParentForm = null;
			while( pControl != null )
			{
				pParentForm = null;
				try 
				{ 
					pParentForm = pControl as Form; 
					// Returns the nearest Form that has a border, starting with the control
					// itself, or null if none is found.
					if( pParentForm != null && pParentForm.FormBorderStyle != FormBorderStyle.None )
					{
						break;
					}
				}
				catch( System.InvalidCastException )
				{
				}
				pControl = pControl.Parent;
			}
			if( pControl != null )
			{
				return pParentForm;
			} else {
				return null;
			}
		}
		public static Rectangle GetChildrenRectangle( Control pControl )
		{
			// Starting from an empty rectangle at the origin means the result always reaches 0,0:
			// a single child at 10,10 sized 50x20 gives 0,0,60,30.
			Rectangle bounds = new System.Drawing.Rectangle( 0, 0, 0, 0 );
			int nChildren = pControl.Controls.Count;
			for( int nIndex = 0; nIndex < nChildren; nIndex++ )
			{
				Control pChild = pControl.Controls[ nIndex ];
				if( pChild != null )
				{
					bounds = Rectangle.Union( bounds, pChild.Bounds );
				}
			}
			return bounds;
		}
	    public static void SetButtonStyles( Control pControl, FlatStyle style )
	    {
            int       nIndex;
            Control   pControlNext  = null; 
            GroupBox  pGroupBox     = null;
            Button    pButton       = null;
            int nControls           = pControl.Controls.Count;
            for( nIndex = 0; nIndex < nControls; nIndex++ )
            {
                pControlNext = pControl.Controls[ nIndex ];
                if( pControlNext.Controls.Count > 0 )
                {
                    SetButtonStyles( pControlNext, style );
                }
                // Exact type comparison, so classes derived from Button or GroupBox are left
                // unchanged; nested children are styled first through the recursion above.
                if( pControlNext.GetType().Equals( typeof( Button ) ) )
                {
                    pButton = pControlNext as Button;
                    pButton.FlatStyle = style;
                } else if( pControlNext.GetType().Equals( typeof( GroupBox ) ) ) {
                    pGroupBox = pControlNext as GroupBox;
                    pGroupBox.FlatStyle = style;
                }
            }
        }
		private	FormHelpers()
		{
		}
	}
}
