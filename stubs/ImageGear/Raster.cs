// Stands in for the outside core imaging library: rectangles, colours and raster pages held in
// memory. Pixels are kept as one int per pixel: a palette index (or grey level) for 1- and 8-bit
// images, 0xRRGGBB for 24-bit images.
using System;

namespace ImageGear.Core
{
    public interface IImGearRectangle
    {
        int Left { get; set; }
        int Top { get; set; }
        int Right { get; set; }
        int Bottom { get; set; }
    }

    /// <summary>A rectangle whose Right and Bottom are exclusive: it covers columns Left to
    /// Right - 1 and rows Top to Bottom - 1.</summary>
    public struct ImGearRectangle : IImGearRectangle
    {
        public ImGearRectangle(int width, int height)
        {
            Left = 0;
            Top = 0;
            Right = width;
            Bottom = height;
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        /// <summary>Clips this rectangle to its overlap with other; with no overlap it becomes
        /// the empty rectangle (all zero).</summary>
        public void Intersect(ImGearRectangle other)
        {
            Left = Math.Max(Left, other.Left);
            Top = Math.Max(Top, other.Top);
            Right = Math.Min(Right, other.Right);
            Bottom = Math.Min(Bottom, other.Bottom);
            if (Right <= Left || Bottom <= Top)
            {
                Left = Top = Right = Bottom = 0;
            }
        }
    }

    public struct ImGearRGBQuad
    {
        public ImGearRGBQuad(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
    }

    /// <summary>I is grey (intensity); RGB is colour, direct or through a palette.</summary>
    public enum ImGearColorSpaceIDs
    {
        I,
        RGB
    }

    public sealed class ImGearColorSpace
    {
        public ImGearColorSpace(ImGearColorSpaceIDs color)
        {
            Color = color;
        }

        public ImGearColorSpaceIDs Color { get; }
    }

    /// <summary>One row of pixels; Content is the row itself, so writes to it change the image.</summary>
    public sealed class ImGearRaster
    {
        internal ImGearRaster(int[] content)
        {
            Content = content;
        }

        public int[] Content { get; }
    }

    /// <summary>An image of 1, 8 or 24 bits per pixel, with an optional palette and a resolution
    /// in dots per inch.</summary>
    public class ImGearDIB
    {
        private readonly int[][] rows;
        private readonly int xResolution;
        private readonly int yResolution;

        public ImGearDIB(int width, int height, int bitsPerPixel, ImGearRGBQuad[] palette,
            ImGearColorSpaceIDs color, int xResolution, int yResolution)
        {
            Width = width;
            Height = height;
            BitsPerPixel = bitsPerPixel;
            Palette = palette;
            ColorSpace = new ImGearColorSpace(color);
            this.xResolution = xResolution;
            this.yResolution = yResolution;
            rows = new int[height][];
            for (int y = 0; y < height; y++)
            {
                rows[y] = new int[width];
            }
        }

        public int Width { get; }
        public int Height { get; }
        public int BitsPerPixel { get; }
        public ImGearRGBQuad[] Palette { get; }
        public ImGearColorSpace ColorSpace { get; }

        public int GetXResolution()
        {
            return xResolution;
        }

        public int GetYResolution()
        {
            return yResolution;
        }

        public ImGearRaster GetRaster(int row)
        {
            return new ImGearRaster(rows[row]);
        }

        public ImGearRectangle GetBounds()
        {
            return new ImGearRectangle(Width, Height);
        }
    }

    /// <summary>A bilevel (1 bit per pixel) image; pixel values are palette indexes 0 and 1.</summary>
    public sealed class ImGearMicroDIB : ImGearDIB
    {
        public ImGearMicroDIB(int width, int height, ImGearRGBQuad[] palette,
            ImGearColorSpaceIDs color, int xResolution, int yResolution)
            : base(width, height, 1, palette, color, xResolution, yResolution)
        {
        }
    }

    /// <summary>Colour profile of a page; the stand-in holds none and renders pixels unchanged.</summary>
    public sealed class ImGearColorProfile
    {
    }

    /// <summary>Display settings of a page; the stand-in has none and renders pixels unchanged.</summary>
    public sealed class ImGearDisplaySettings
    {
    }

    public sealed class ImGearRasterPage
    {
        public ImGearRasterPage(ImGearDIB dib)
        {
            DIB = dib;
        }

        public ImGearDIB DIB { get; }

        /// <summary>Null: pages made by the stand-in carry no colour profile.</summary>
        public ImGearColorProfile ColorProfile { get; }

        public ImGearDisplaySettings GetDisplaySettings()
        {
            return new ImGearDisplaySettings();
        }
    }
}
