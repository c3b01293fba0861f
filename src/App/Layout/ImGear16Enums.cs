/*
 * Small int-backed enums for layout code: padding boundaries valued 1, 2 and 4, image slot
 * indices, scan direction and text alignment.
 */
namespace App.Layout
{
	internal enum PaddingMode
	{
		PAD_BYTEBOUNDARY  = 1,
		PAD_WORDBOUNDARY  = 2,
		PAD_DWORDBOUNDARY = 4
	};

	internal enum ImageIndex
	{
		II_UNDEFINED = -1,
		II_BGLAYER,
		II_ORIGINAL,
		II_CURRENT,
		II_BW,
		II_OCR,
		II_THUMBNAIL,
		II_OUTPUT,
		/// <summary>
		/// Equals 7, the count of slots from II_BGLAYER to II_OUTPUT; II_UNDEFINED at -1 stays
		/// outside that range.
		/// </summary>
		II_SIZE
	};

	enum ScanDirection : int
	{
		TOP_DOWN = 0,
		BOTTOM_UP = 1,
	};

	enum TextAlignment : int
	{
		Left = 0,
		Center = 1,
		Right = 2,
		Auto = 3,
	};
}
