/*
 * Holds tracking settings and raises onTrackComplete when LoadTrackComplete is called through the
 * IFoxTrackListener interface.
 */
using Galtavex.Common;
using System;
using UnityEngine;

namespace Galtavex
{
	public class FoxTrackOption : IFoxTrackListener
	{
		public string buid;
		public string redirectURL;
		public bool optout;
		/// <summary>
		/// The empty delegate default lets onTrackComplete be raised without a null check when
		/// nobody subscribes.
		/// </summary>
		public event EventHandler<EventArgs> onTrackComplete = delegate {};

		void IFoxTrackListener.LoadTrackComplete ()
		{
			onTrackComplete (this, EventArgs.Empty);
		}
	}
}
