/*
 * Supplies the assembly whose code is currently running, through the IAssemblyProvider
 * abstraction.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace Ixrarel.PhoneVoices
{
	public class AssemblyProvider : IAssemblyProvider
	{
		public _Assembly GetAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}
	}
}
