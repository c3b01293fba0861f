/*
 * Declares fixed-layout structs for exchanging image header and recognition statistics data with
 * native code; ImageHeader embeds two Dimensions values.
 */
using System;
using System.Runtime.InteropServices;

namespace ImageHeaders
{
    /// <summary>
    /// Pack 2 caps field alignment at two bytes, so this struct is 8 bytes and ImageHeader totals
    /// 26 (8+8+4+4+2) with no tail padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = (2))]
    internal struct Dimensions
    {
        public UInt32 Width;
        public UInt32 Height;
    };

    [StructLayout(LayoutKind.Sequential, Pack = (2))]
    internal struct ImageHeader
    {
        public Dimensions Size;
        public Dimensions DPI;
        public UInt32 BytesPerLine;
        public Int32 IsPalette;
        public UInt16 BitsPerPixel;
    };

    [StructLayout(LayoutKind.Sequential, Pack = (2))]
    internal struct RecognitionStats
    {
        public Int32 iChrNumber;
        public Int32 iWordNumber;
        public Int32 iChrRejected;
        public Int32 iCorrectedWord;
        public Int32 iRecognitionTime;
        public Int32 iReadingTime;
        public Int32 iScanTime;
        public Int32 iPreprocTime;
        public Int32 iDecompTime;
    };
};
