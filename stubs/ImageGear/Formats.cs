// Stands in for the outside core imaging library: compression names and reading image files into
// raster pages (decoded with System.Drawing).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using ImageGear.Core;

namespace ImageGear.Formats
{
    public enum ImGearCompressions
    {
        NONE,
        CCITTFAX3,
        CCITTFAX4,
        CCITTRLE,
        FLATE,
        DCTJPEG,
        WAVELETJPEG2000,
        LZW,
        LOSSYWAVELET
    }

    public static class ImGearPageLoader
    {
        /// <summary>
        /// Reads an image file. A 1-bit image becomes an <see cref="ImGearMicroDIB"/> and an 8-bit
        /// indexed one an 8-bit image, both with the file's palette; anything else becomes a
        /// 24-bit RGB image. The colour space is grey (I) when the palette is a grey ramp from
        /// black to white, RGB otherwise. The resolution is the file's, rounded to whole dpi.
        /// </summary>
        public static ImGearRasterPage Load(string path)
        {
            using (Bitmap bitmap = new Bitmap(path))
            {
                int width = bitmap.Width;
                int height = bitmap.Height;
                int xRes = (int)Math.Round(bitmap.HorizontalResolution);
                int yRes = (int)Math.Round(bitmap.VerticalResolution);
                if (xRes == 0 && yRes == 0 && bitmap.RawFormat.Equals(ImageFormat.Bmp))
                {
                    ReadBmpResolution(path, ref xRes, ref yRes);
                }
                ImGearDIB dib;
                PixelFormat format = bitmap.PixelFormat;
                if (format == PixelFormat.Format1bppIndexed || format == PixelFormat.Format8bppIndexed)
                {
                    ImGearRGBQuad[] palette = ReadPalette(bitmap);
                    ImGearColorSpaceIDs color = IsGreyRamp(palette) ? ImGearColorSpaceIDs.I : ImGearColorSpaceIDs.RGB;
                    if (format == PixelFormat.Format1bppIndexed)
                    {
                        dib = new ImGearMicroDIB(width, height, palette, color, xRes, yRes);
                    }
                    else
                    {
                        dib = new ImGearDIB(width, height, 8, palette, color, xRes, yRes);
                    }
                }
                else
                {
                    dib = new ImGearDIB(width, height, 24, null, ImGearColorSpaceIDs.RGB, xRes, yRes);
                    format = PixelFormat.Format24bppRgb;
                }

                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, format);
                try
                {
                    byte[] line = new byte[Math.Abs(data.Stride)];
                    for (int y = 0; y < height; y++)
                    {
                        Marshal.Copy(data.Scan0 + y * data.Stride, line, 0, line.Length);
                        int[] row = dib.GetRaster(y).Content;
                        for (int x = 0; x < width; x++)
                        {
                            switch (dib.BitsPerPixel)
                            {
                                case 1:
                                    row[x] = (line[x / 8] >> (7 - x % 8)) & 1;
                                    break;
                                case 8:
                                    row[x] = line[x];
                                    break;
                                default:
                                    row[x] = (line[x * 3 + 2] << 16) | (line[x * 3 + 1] << 8) | line[x * 3];
                                    break;
                            }
                        }
                    }
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
                return new ImGearRasterPage(dib);
            }
        }

        // libgdiplus does not report a BMP file's resolution, so it is read from the header: the
        // pixels per metre at offsets 38 and 42 of a header of 40 bytes or more.
        private static void ReadBmpResolution(string path, ref int xRes, ref int yRes)
        {
            byte[] head = new byte[46];
            using (FileStream file = File.OpenRead(path))
            {
                if (file.Read(head, 0, head.Length) < head.Length || BitConverter.ToInt32(head, 14) < 40)
                {
                    return;
                }
            }
            xRes = (int)Math.Round(BitConverter.ToInt32(head, 38) * 0.0254);
            yRes = (int)Math.Round(BitConverter.ToInt32(head, 42) * 0.0254);
        }

        private static ImGearRGBQuad[] ReadPalette(Bitmap bitmap)
        {
            Color[] entries = bitmap.Palette.Entries;
            ImGearRGBQuad[] palette = new ImGearRGBQuad[entries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                palette[i] = new ImGearRGBQuad(entries[i].R, entries[i].G, entries[i].B);
            }
            return palette;
        }

        // True when entry i is the grey level i * 255 / (n - 1), so index 0 is black and the
        // last entry white.
        private static bool IsGreyRamp(ImGearRGBQuad[] palette)
        {
            if (palette.Length < 2)
            {
                return false;
            }
            for (int i = 0; i < palette.Length; i++)
            {
                int level = i * 255 / (palette.Length - 1);
                if (palette[i].Red != level || palette[i].Green != level || palette[i].Blue != level)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
