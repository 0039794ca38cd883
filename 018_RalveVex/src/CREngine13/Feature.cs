using System;
using System.Runtime.InteropServices;

namespace CREngine13
{
	/// <summary>
	/// Enumeration to represent available licensed features.  Currently only
	/// the <c>Hunspell</c> feature can be requested from the license.
	/// </summary>
	[Guid("5498FFBA-D762-40F5-ABD7-7FDF5324F50C")]
	[ComVisible(true)]
	public enum Feature
	{
		/// <summary>
		/// The licensed feature for use with the Hunspell dictionary bundle.
		/// </summary>
		Hunspell
	}
}
