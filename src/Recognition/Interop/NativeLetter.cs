using System;
using System.Runtime.InteropServices;

namespace Recognition.Interop
{
    /// <summary>
    /// One letter record of the engine, as kRecGetLetters hands it out and kRecSetLetters takes it.
    /// The field order and types must match the native record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = (2))]
    internal sealed class NativeLetter
    {
        public Int32 Left;
        public Int32 Top;
        public Int32 Right;
        public Int32 Bottom;
        public UInt16 Code;
        public UInt16 Baseline;
        public UInt16 CapitalLetterHeight;
        public UInt16 Makeup;
        public UInt16 FontAttribute;
        public UInt16 Rejected;
        public Int32 Language;
    };
};
