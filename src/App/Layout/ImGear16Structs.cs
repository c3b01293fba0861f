/*
 * Declares a colour channel order enum and a rectangle of four ints with sequential layout and
 * 2-byte packing, which totals 16 bytes with no padding.
 */
using System.Runtime.InteropServices;

namespace App.Layout
{
	enum ColorOrder : int
	{
		COLOR_RGB = 0,
		COLOR_BGR = 1,
	};
}

namespace ImageHeaders
{
	[StructLayout(LayoutKind.Sequential,Pack=2)]//Pack to match unmanged code
	internal struct BoundingRect
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	};
}
