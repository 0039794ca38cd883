using System;
using System.Runtime.InteropServices;

namespace DragonController
{
	/// <summary>
	/// Enumeration that holds the current state of the Dragon microphone button.
	/// </summary>
	[Guid("662D6C0F-8BFC-446A-BB61-E0C97ED21C2D")]
	[ComVisible(true)]
	public enum DragonMicState
	{
		/// <summary>
		/// Represents the microphone state when the mic is off, Dragon is not listening to
		/// speech input.
		/// </summary>	
		DgnOff = 0,
		
		/// <summary>
		/// Represents the microphone state when the mic is on, Dragon is listening to speech input.
		/// </summary>
		DgnOn = 1,
		
		/// <summary>
		/// Represents the microphone state when Dragon is listening but waiting for command input.
		/// </summary>
		DgnPause = 2
	}
}
