/*
 * Abstraction for getting an assembly, so callers can swap the source of embedded resources.
 */
using System.Runtime.InteropServices;

namespace Ixrarel.PhoneVoices
{
	public interface IAssemblyProvider
	{
		_Assembly GetAssembly();
	}
}
