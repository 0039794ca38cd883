/*
 * Loads an X.509 certificate from a resource embedded in a given assembly and wraps it as a
 * signing key. The resource stream is read whole into a byte array before the certificate is built
 * from those bytes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Microsoft.IdentityModel.Tokens;

namespace Ixrarel.Authorization.Client.Certificates
{
	public class EmbeddedCertificateHandler
	{
		public static X509Certificate2 GetCertificateFrom(Assembly assembly, string certificateFileName)
		{
			try
			{
				return CreateCertificate(GetCertificateStream(assembly, certificateFileName));
			}
			catch (System.Security.Cryptography.CryptographicException e)
			{
				// A missing resource raises ArgumentException from GetCertificateStream, and
				// unusable bytes are also surfaced as ArgumentException here, with the
				// CryptographicException kept as the inner exception.
				throw new ArgumentException($"The embedded file \"{certificateFileName}\" could not be used to construct a valid certificate.", e);
			}
		}

		public static IEnumerable<SecurityKey> GetCertificateSecurityFrom(Assembly assembly, string certificateFileName)
		{
			// As an iterator, this loads nothing until the sequence is enumerated, and it loads
			// the certificate again on each enumeration.
			yield return new X509SecurityKey(GetCertificateFrom(assembly, certificateFileName));
		}

		// ReSharper disable once AssignNullToNotNullAttribute
		private static X509Certificate2 CreateCertificate(System.IO.Stream stream)
		{
			var byteArray = new byte[stream.Length];
			stream.Read(byteArray, 0, byteArray.Length);
			return new X509Certificate2(byteArray);
		}

		private static System.IO.Stream GetCertificateStream(Assembly assembly, string certificateFileName)
		{
			var result = assembly.GetManifestResourceStream(certificateFileName);
			if (result == null)
			{
				throw new ArgumentException($"The path \"{certificateFileName}\" did not reference an embedded certificate file.");
			}

			return result;
		}
	}
}
