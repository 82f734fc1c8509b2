using System;
using System.Windows.Forms;

namespace Assemblies.General.StatusBar
{
	/// <summary>
	/// StatusBarInterest allows apps to express interest in a StatusBar without
	/// any dependencies on assemblies.
	/// </summary>
	public class StatusBarInterest
	{
		public delegate void SetMessageHandler(string psString);
		/// <summary>
		/// A static event keeps every subscriber reachable until it unsubscribes.
		/// </summary>
		public static event SetMessageHandler Message;

		/// <summary>
		/// SetMessage() passes psString on to everyone interested in status bar messages.
		/// </summary>
		public static void SetMessage(string psString)
		{
			// Copying to a local keeps a handler that is unsubscribed on another thread between
			// the null check and the call from causing a null invocation.
			SetMessageHandler pHandler = Message;
			if (pHandler != null)
				pHandler(psString);
		}

		/// <summary>
		/// Because its the only public interface for what will likely be a class,
		/// we don't make StatusBarInterest() instantiable.
		/// </summary>
		private StatusBarInterest() { }
	}

	public class InterestStatusBar : System.Windows.Forms.StatusBar
	{
		public InterestStatusBar()
		{
			StatusBarInterest.Message += new StatusBarInterest.SetMessageHandler(this.OnSetMessage);
		}
		private void OnSetMessage(string psString)
		{
	   		this.Text = psString;	
		}
	}

	public class StatusBarMessageHandler
	{
		public StatusBarMessageHandler(Control pControl, 
			string psMessageMouseOver, string psMessageMouseLeave)
		{
			m_psMessageMouseOver = psMessageMouseOver;
			m_psMessageMouseLeave = psMessageMouseLeave;
			// The control's events hold references to this handler, so it lives as long as the
			// control. Nothing here unsubscribes it.
			pControl.MouseEnter += new EventHandler(this.OnMouseOver);
			pControl.MouseLeave += new EventHandler(this.OnMouseLeave);
			
		}
        private string m_psMessageMouseOver;
        private string m_psMessageMouseLeave;
		private void OnMouseOver(object pSender, EventArgs pArgs)
		{
			StatusBarInterest.SetMessage(m_psMessageMouseOver);
		}
	
		private void OnMouseLeave(object pSender, EventArgs pArgs)
		{
			StatusBarInterest.SetMessage(m_psMessageMouseLeave);
		}
	}

}
