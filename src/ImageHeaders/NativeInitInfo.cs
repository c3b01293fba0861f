/*
 * Holds a version number and an initialization error code, laid out sequentially with 2-byte
 * packing for exchange with native code.
 */
using System;
using System.Runtime.InteropServices;
using ImageGear.Recognition;

namespace ImageHeaders
{
    /// <summary>
    /// Defines version information.
    /// </summary>
    
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal sealed class NativeInitInfo
    {
        public Int32 Version;
        public ImGearRecErrorCodes InitError;
    }
}
