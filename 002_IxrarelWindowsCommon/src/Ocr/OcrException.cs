/*
 * Wraps a text-recognition failure together with the exception that caused it.
 */
using System;

namespace Ixrarel.Windows.Common.Ocr
{
    public class OcrException : Exception
    {
        public OcrException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
