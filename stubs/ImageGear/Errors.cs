// Stands in for the outside core imaging library: its error codes, exception and warning channel.
using System;

namespace ImageGear.Core
{
    /// <summary>Error codes carried by <see cref="ImGearException"/> and warnings.</summary>
    public enum ImGearErrorCodes
    {
        CALL_SEQUENCE,
        NO_LICENSE,
        RECOGNITION_ERROR,
        STATE_ERROR,
        UNSUPPORTED_FORMAT,
        INVALID_ARGUMENT,
        FEATURE_LOCKED,
        ILLEGAL_VALUE,
        DICTIONARY_NOT_LOADED,
        INCOMPATIBLE_BITSPERPIXEL,
        INCOMPATIBLE_COMPRESSION,
        CANT_USE_CJK_FONT,
        TEXT_NOT_REPRESENTABLE
    }

    /// <summary>An error raised by the library, with its code and an optional detail value.</summary>
    public class ImGearException : Exception
    {
        public ImGearException(ImGearErrorCodes errorCode, string message, int detail)
            : base(message)
        {
            ErrorCode = errorCode;
            Detail = detail;
        }

        public ImGearErrorCodes ErrorCode { get; }

        /// <summary>Extra value given to the three-argument ThrowError, otherwise 0.</summary>
        public int Detail { get; }

        /// <summary>Throws with the code's name as the message.</summary>
        public static void ThrowError(ImGearErrorCodes errorCode)
        {
            throw new ImGearException(errorCode, errorCode.ToString(), 0);
        }

        public static void ThrowError(ImGearErrorCodes errorCode, string message)
        {
            throw new ImGearException(errorCode, message, 0);
        }

        public static void ThrowError(ImGearErrorCodes errorCode, string message, int detail)
        {
            throw new ImGearException(errorCode, message, detail);
        }
    }

    /// <summary>Reports problems that do not stop the operation.</summary>
    public static class ImGearWarning
    {
        /// <summary>Raised once for each reported warning, with its code and text.</summary>
        public static event Action<ImGearErrorCodes, string> Warning;

        public static void Report(ImGearErrorCodes errorCode, string text)
        {
            Action<ImGearErrorCodes, string> handler = Warning;
            if (handler != null)
            {
                handler(errorCode, text);
            }
        }
    }
}
