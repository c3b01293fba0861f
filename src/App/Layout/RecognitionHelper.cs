/*
 * Turns recognition engine error codes into warnings or exceptions that carry the engine's own
 * message text. It also copies the rectangle edges between the ImageGear rectangle interface and
 * the native BoundingRect, in either direction.
 */
using System;
using ImageGear.Core;
using ImageGear.Recognition;
using ImageHeaders;
using Recognition.Interop;
using Resources;

namespace App.Layout
{
    internal sealed class RecognitionHelper
    {
        public RecognitionHelper() { }

        public static void TraceNote(string note)
        {
        }

        /// <summary>
        /// Zero means success. Otherwise the engine is asked twice for the message: first with no
        /// buffer to learn its length, then into a StringBuilder of that size. A failing length
        /// query is itself passed back through this method.
        /// </summary>
        internal static void ThrowIfError(int errorCode) 
        {
            if (errorCode == 0) return;
            int result; int length = 0;
            result = NativeRecognizer.kRecGetErrorUIText(errorCode, 0, StringTable.GetString(1539843559), IntPtr.Zero, out length);
            ThrowIfError(result); 

            System.Text.StringBuilder message = new System.Text.StringBuilder(length);
            result = NativeRecognizer.kRecGetErrorUIText(errorCode, 0, LocalStringTable.GetString(1539843557), message, out length);//get last error message from runtime engine api

            // Drops the last two characters when the message ends with the StringTable slot 3
            // text.
            if (message.Length > 2 && message.ToString().EndsWith(StringTable.GetString(1539843557)))
                message.Length -= 2;

            ImGearRecErrorCodes err = (ImGearRecErrorCodes)errorCode;
            string text = String.Format(StringTable.GetString(1539843554), err.ToString(), errorCode, message);
            // The listed codes are reported as warnings and the method returns; every other code
            // throws. If reporting throws, the empty catch lets control fall through to the throw
            // below.
            try
            {
                switch (err)
                {
                    case ImGearRecErrorCodes.CHR_NOMORE_WARN:
                    case ImGearRecErrorCodes.FILE_NOMORE_WARN:
                    case ImGearRecErrorCodes.IMG_NOMORE_WARN:
                    case ImGearRecErrorCodes.NO_TXT_WARN:
                    case ImGearRecErrorCodes.OCR_NO_MODULE_WARN:
                    case ImGearRecErrorCodes.SPL_NOMORE_WARN:
                    case ImGearRecErrorCodes.ZONE_NOTFOUND_WARN:
                    case ImGearRecErrorCodes.API_INIT_WARN:
                        ImGearWarning.Report(ImGearErrorCodes.CALL_SEQUENCE, text);
                        return;
                }
            }
            catch { }
            ImGearException.ThrowError(ImGearErrorCodes.CALL_SEQUENCE, text);
        }

        /// <summary>
        /// Copies the four edges field by field. The ref parameter writes into the caller's
        /// BoundingRect variable.
        /// </summary>
        internal static void CopyToNative(IImGearRectangle source, ref BoundingRect target)
        {
            target.left = source.Left; target.top = source.Top; target.right = source.Right; target.bottom = source.Bottom;
        }
        internal static void CopyFromNative(ref BoundingRect source, IImGearRectangle target)
        {
            target.Left = source.left; target.Top = source.top; target.Right = source.right; target.Bottom = source.bottom;
        }
    }
}
