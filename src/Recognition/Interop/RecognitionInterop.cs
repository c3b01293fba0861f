/*
 * Declares the signatures of native progress and word-check callbacks, plus fixed-layout structs
 * passed across the native boundary.
 */
using System;
using System.Runtime.InteropServices;
using ImageGear.Recognition;

namespace Recognition.Interop
{
    internal delegate Int32 ProgressCallback(ref ProgressInfo progress, IntPtr userData);

    [StructLayout(LayoutKind.Explicit, Pack = (1))]
    internal struct SpellResult
    {
        [FieldOffset(0)]
        public UInt16 spcCount;
        [FieldOffset(2)]
        public Byte spcType;
        [FieldOffset(3)]
        public Byte Res;
        /// <summary>
        /// Overlaps the first four bytes; on little-endian hardware spcCount is its low 16 bits,
        /// spcType byte 2 and Res byte 3.
        /// </summary>
        [FieldOffset(0)]
        public UInt32 ndxSuggestions;
    };

    [StructLayout(LayoutKind.Sequential, Pack = (2))]
    internal struct ProgressInfo
    {
        public Int32 ProcessId;
        public Int32 Percent;
    };

    /// <summary>
    /// The word is marshalled from a null-terminated UTF-16 pointer.
    /// </summary>
    internal delegate Int32 WordCheckCallback(Int32 handle,
          [MarshalAs(UnmanagedType.LPWStr)] String word,
          out ImGearRecCheckWordOpinion opinion, IntPtr userData);
};
