/*
 * Declares OCR option bits, match-strength and text-source enums, and sequential structs packed at
 * 2 bytes that mirror native records for points, zones and modules. ZoneInfo nests a BoundingRect
 * and the recognition enums, and string fields here marshal as fixed-size inline ANSI buffers.
 */
using System;
using System.Runtime.InteropServices;
using ImageGear.Core;
using ImageGear.Recognition;
using App.Layout ;
using ImageHeaders ;
using Recognition.Interop ;

namespace App.Layout
{
	[Flags]
	internal enum OcrFlags
    {
        NONE        = 0,
		OCR			= 0x01,
		OCR_ASIAN	= 0x02,
	} 
}

namespace ImageHeaders
{
	enum MatchStrength : int
	{
		LTS_FINAL    =  0,
		LTS_STRONG   =  1,
		LTS_MEDIUM   =  2,
		LTS_WEAK     =  3,
		LTS_SIZE     =  4
	};

	enum TextSource : int
	{
		INTERNAL     = 0,
		ORIGINAL     = 1,
		TEXT         = 2,
		UNICODE_TEXT = 3,
	};

	[StructLayout(LayoutKind.Sequential, Pack = 2, CharSet=CharSet.Ansi)]
	internal struct ZoneInfo
	{
		public BoundingRect rectBBox;
		public ImGearRecZoneType zoneType;
		public uint userData;
		public uint chk_control;
		public ImGearRecFillingMethod FillingMethod;
		public ImGearRecRecognitionModule RecognitionModule;
		public ImGearRecFilter filter;
		public WordCheckCallback CheckFunction;
		/// <summary>
		/// Marshals as an inline 16-byte buffer, so a longer string is cut to 15 characters plus
		/// the terminating null.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string chk_sect;
	};

	[StructLayout(LayoutKind.Sequential,Pack=2)]
	struct PointU
	{
		public uint x;
		public uint y;
	};

	[StructLayout(LayoutKind.Sequential, Pack = 2, CharSet=CharSet.Ansi)]
	internal struct ModuleInfo
	{
		/// <summary>
		/// Name, DLL and Ext are inline buffers of 64, 16 and 8 bytes, each holding one character
		/// fewer than its size.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string Name;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string DLL;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
		public string Ext;
	}
}
