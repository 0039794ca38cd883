namespace Ixrarel.Windows.Common.Audio
{
	using System;
	using System.Text;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Declarations for the native encoder library. Every entry point uses the Cdecl calling
	/// convention. It has to match how the library exports them, or the stack is left unbalanced
	/// after each call. Calls that return uint report a BE_ERR_ code.
	/// </summary>
	internal class LameEncoderInterop
	{
		/// <summary>
		/// Status codes returned by the uint entry points. Zero means success and any other value
		/// is a failure. The values must stay identical to those the native library returns.
		/// </summary>
		internal const uint BE_ERR_SUCCESSFUL=0x00000000;
		internal const uint BE_ERR_INVALID_FORMAT=0x00000001; 
		internal const uint BE_ERR_INVALID_FORMAT_PARAMETERS =0x00000002; 
		internal const uint BE_ERR_NO_MORE_HANDLES =0x00000003; 
		internal const uint BE_ERR_INVALID_HANDLE =0x00000004; 
 
		//      version 0.9.5+ DLL API
		//         return: BE_ERR_... (see above)
		//         pConfig : points to a valid be config structure
		//                   (from DevStudio IDE "#define BE_CONFIG_LAME 256")
		//                   the value LHV1.nMode does not work
		//         pdwSamples : will hold the amount of samples needed for each InputBuffer
		//                      due to the algorithm the encoding engine can't operate
		//                      with just any buffer size. Each time beEncodeChunk is 
		//                      called one buffer as of pdwSample size MUST be passed
		//                      to the encoding engine otherwise only garbage is produced.
		//         pMP3Buffer: will hold the mac. size of the mp3 buffer that 
		//                     beEncodeChunk will generate for each pdwSample long  
		//                     input buffer. Note: the encoding engine knows nothing
		//                     about their buffers, you have to make sure, 
		//                     that your handed over amount of bytes per beEncodeChunk
		//                     call must be as long as you requested with this function.  
		//                     You might red this as: Each call to beEncodeChunk with 
		//                     an input pcm buffer of pdwSamples long gives you pMP3Buffer 
		//                     bytes mp3 output data.
		//                     Example:
		//                     Input buffer: 5.5MByte ; beEncodeChunk needs ~2.5MB output buffer, 2MB should be sufficient for the LAME encoder
		// 
		[DllImport( "Lame_enc_86.dll", CallingConvention=CallingConvention.Cdecl ) ]
		internal static extern uint beInitStream(yeti.mp3.configuration.BE_CONFIG a, ref uint b, ref uint c, ref uint d) ; 
		
		
		//      version 0.9.5+ DLL API
		//         return: BE_ERR_... (see above)
		//         pWavSamples: wave chunk as 16Bit, 44.1kHz, 2 Channels,
		//                      exactly 1152 samples (due to algorithm).
		//                      NOTE: this buffer MUST be a 16Bit integer array, 
		//                      therefore the size in BYTEs is half of pdwSamples!!
		//                      But the funktion won't fail if you give a buffer 
		//                      with size pdwSamples...
		//                      Only one input format is supported:
		//                       Samplerate: 8,11.025, 12, 16, 22.05, 24, 32, 44.1, 48 kHz
		//                       Channel(s): 1, 2 
		//                       Resolution: signed 16bit word
		//                        LeftRight-Interleaved if 2 channels in file
		//                      
		//         pOutput: mpeg-1,2,2.5 L3 output data. 
		//                  buffer size if controlled with the initStream functions pdwSamples
		//                  because one buffer can't hold the resulting mp3 data
		//                  and you have to flush it to a file or whatever...
		//         pdwOutput: this value shall be evaluated by you to determine the
		//                    amount of data to write to a file etc.
		//
		//                see also beEncodeChunk and beDeinitStream!
		// 
		[DllImport("Lame_enc_86.dll", CallingConvention=CallingConvention.Cdecl)]
		internal static extern uint beEncodeChunk(uint a, uint b, Int16[] c, [In, Out] byte[] d, ref uint e) ; 

		/// <summary>
		/// Same call as above, but the samples come as a raw pointer, so a caller can pass pinned
		/// or unmanaged memory. That memory must hold at least the sample count given in the second
		/// argument and stay valid until the call returns.
		/// </summary>
		[DllImport( "Lame_enc_86.dll", CallingConvention=CallingConvention.Cdecl )]
		internal static extern uint beEncodeChunk(uint a, uint b, IntPtr c, [In, Out] byte[] d, ref uint e) ; 
		
		//      return: BE_ERR_... (see above)
		//
		//      On exit, the Buffer pOutput is filled with encoded samples.
		//      The pdwOutput is set to the number of BYTES placed in the Buffer.
		//
		//      SEE IMPORTANT NOTE FOR 'beEncodeChunk'.
		//
		//      End write operation by deinitializing the encoding engine.
		//
		//      After calling this method the value inside pdwOutput
		//      contains the number of valid MPEG frame bytes inside 
		//      pOutput. 
		//
		//      The structure at pbBuffer will be destroyed and all memory will 
		//      be released internally.
		[DllImport("Lame_enc_86.dll", CallingConvention=CallingConvention.Cdecl)]
		internal static extern uint beDeinitStream(uint a, [In, Out] byte[] b, ref uint c) ; 

		//      call this function only to finish all write operations.
		//      return: BE_ERR_... (see above)
		[DllImport("Lame_enc_86.dll", CallingConvention=CallingConvention.Cdecl)]
		internal static extern uint beCloseStream(uint a) ; 

		//      Provide program with info about encoder engine.
		//      see BE_VERSION struct for detailed information.
		[DllImport("Lame_enc_86.dll", CallingConvention=CallingConvention.Cdecl)]
		internal static extern void beVersion([Out] yeti.mp3.configuration.BE_VERSION a); 

		//      Encoder engine MUST know the real filename to be able to
		//      update encoder info at the beginning of the generated file.
		//      Function should be called AFTER stream was closed with beCloseStream.
		//      Calling without results in a VBR header with all tag
		//      values initialized to 0.
		//
		[DllImport("Lame_enc_86.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.Cdecl)]
		internal static extern void beWriteVBRHeader([MarshalAs(UnmanagedType.LPStr)] string a); 
		

		/// <summary>
		/// The two float arrays are marshaled in only. The byte array is marshaled both ways so the
		/// encoded bytes come back, and the ref argument receives how many of them are valid.
		/// </summary>
		[DllImport("Lame_enc_86.dll", CallingConvention=CallingConvention.Cdecl)]
		internal static extern uint beEncodeChunkFloatS16NI(uint a, uint b, [In] float[] c,[In] float[] d, [In, Out] byte[] e, ref uint f) ; 
		

		/// <summary>
		/// Like beDeinitStream, it fills the byte array and reports the valid byte count through
		/// the ref argument. The array must be at least the output size reported by beInitStream.
		/// </summary>
		[DllImport("Lame_enc_86.dll", CallingConvention=CallingConvention.Cdecl)]
		internal static extern uint beFlushNoGap(uint a, [In, Out] byte[] b, ref uint c) ;  

	
		/// <summary>
		/// The string is converted to the ANSI code page, so characters outside that code page may
		/// not reach the native side intact.
		/// </summary>
		[DllImport("Lame_enc_86.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.Cdecl)]
		internal static extern uint beWriteInfoTag(uint a, [MarshalAs(UnmanagedType.LPStr)] string b);

		
	}
}
