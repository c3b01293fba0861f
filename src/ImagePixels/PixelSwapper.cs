using System;

namespace ImagePixels
{
    /// <summary>
    /// Rearranges pixel data between the layouts of the imaging library and the engine.
    /// </summary>
    internal static class PixelSwapper
    {
        /// <summary>
        /// Packs one 0/1 value a pixel into count bytes of line from offset, the first pixel in
        /// the high bit. Bits past the last pixel stay 0.
        /// </summary>
        internal static void PackBits(int[] pixels, byte[] line, int offset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                int value = 0;
                for (int bit = 0; bit < 8; bit++)
                {
                    int pixel = i * 8 + bit;
                    if (pixel < pixels.Length && pixels[pixel] != 0)
                        value |= 0x80 >> bit;
                }
                line[offset + i] = (byte)value;
            }
        }

        /// <summary>
        /// Swaps the first and third byte of each of width 3-byte pixels from offset.
        /// </summary>
        internal static void SwapRedBlue(byte[] data, int offset, int width)
        {
            for (int i = 0; i < width; i++)
            {
                int pixel = offset + i * 3;
                byte first = data[pixel];
                data[pixel] = data[pixel + 2];
                data[pixel + 2] = first;
            }
        }
    }
}
