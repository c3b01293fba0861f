// Stands in for the outside core imaging library: rendering an image into a System.Drawing bitmap.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using ImageGear.Core;
using ImageGear.Processing;

namespace ImageGear.Processing
{
    public enum ImGearInterpolations
    {
        /// <summary>Nearest neighbour: each output pixel copies one source pixel.</summary>
        NONE
    }

    public sealed class ImGearInterpolationOptions
    {
        private ImGearInterpolationOptions(ImGearInterpolations interpolation)
        {
            Interpolation = interpolation;
        }

        public ImGearInterpolations Interpolation { get; }

        public static ImGearInterpolationOptions GetDefault(ImGearInterpolations interpolation)
        {
            return new ImGearInterpolationOptions(interpolation);
        }
    }
}

namespace ImageGear.Imaging
{
    public enum ImGearRenderModes
    {
        Default
    }

    public static class ImGearBitmapRenderer
    {
        /// <summary>
        /// Draws the srcRect part of dib, scaled to dstRect, into a new bitmap that covers the part
        /// of dstRect inside clipRect. An 8-bit image gives a Format8bppIndexed bitmap with the
        /// image's palette (a grey ramp when it has none); any other gives Format24bppRgb.
        /// The stand-in draws stored pixels as they are: the colour profile, display settings,
        /// render mode, background and the last two values change nothing, and reserved is
        /// ignored (callers pass null).
        /// </summary>
        public static Bitmap Render(ImGearDIB dib, object reserved, ImGearColorProfile colorProfile,
            ImGearDisplaySettings displaySettings, ImGearRectangle srcRect, ImGearRectangle dstRect,
            ImGearRectangle clipRect, ImGearInterpolationOptions interpolation, ImGearRenderModes mode,
            ImGearRGBQuad background, int value1, int value2)
        {
            ImGearRectangle area = dstRect;
            area.Intersect(clipRect);
            int width = area.Right - area.Left;
            int height = area.Bottom - area.Top;
            int srcWidth = srcRect.Right - srcRect.Left;
            int srcHeight = srcRect.Bottom - srcRect.Top;
            int dstWidth = dstRect.Right - dstRect.Left;
            int dstHeight = dstRect.Bottom - dstRect.Top;
            bool indexed = dib.BitsPerPixel == 8;

            Bitmap bitmap = new Bitmap(width, height, indexed ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb);
            ImGearRGBQuad[] palette = dib.Palette;
            if (indexed)
            {
                ColorPalette bitmapPalette = bitmap.Palette;
                for (int i = 0; i < bitmapPalette.Entries.Length; i++)
                {
                    ImGearRGBQuad q = PaletteColor(palette, i, 255);
                    bitmapPalette.Entries[i] = Color.FromArgb(q.Red, q.Green, q.Blue);
                }
                bitmap.Palette = bitmapPalette;
            }

            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            try
            {
                byte[] line = new byte[data.Stride];
                for (int y = 0; y < height; y++)
                {
                    int sy = srcRect.Top + (int)((long)(area.Top + y - dstRect.Top) * srcHeight / dstHeight);
                    int[] row = dib.GetRaster(sy).Content;
                    for (int x = 0; x < width; x++)
                    {
                        int sx = srcRect.Left + (int)((long)(area.Left + x - dstRect.Left) * srcWidth / dstWidth);
                        int value = row[sx];
                        if (indexed)
                        {
                            line[x] = (byte)value;
                            continue;
                        }
                        if (dib.BitsPerPixel != 24)
                        {
                            ImGearRGBQuad q = PaletteColor(palette, value, (1 << dib.BitsPerPixel) - 1);
                            value = (q.Red << 16) | (q.Green << 8) | q.Blue;
                        }
                        line[x * 3] = (byte)value;
                        line[x * 3 + 1] = (byte)(value >> 8);
                        line[x * 3 + 2] = (byte)(value >> 16);
                    }
                    Marshal.Copy(line, 0, data.Scan0 + y * data.Stride, data.Stride);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }

        // The palette entry at index (black past its end); without a palette, a grey level on a
        // ramp from 0 (black) to maxIndex (white).
        private static ImGearRGBQuad PaletteColor(ImGearRGBQuad[] palette, int index, int maxIndex)
        {
            if (palette == null)
            {
                byte level = (byte)(Math.Min(index, maxIndex) * 255 / maxIndex);
                return new ImGearRGBQuad(level, level, level);
            }
            return index < palette.Length ? palette[index] : new ImGearRGBQuad(0, 0, 0);
        }
    }
}
