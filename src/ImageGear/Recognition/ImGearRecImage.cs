using ImageGear.Core;
using Recognition.Interop;
using App.Layout;
using ImageHeaders;

namespace ImageGear.Recognition
{
    /// <summary>
    /// The input image of a page as the engine holds it.
    /// </summary>
    public sealed class ImGearRecImage : ImGearRecSettingsCollectionObjectBase
    {
        private ImGearRecPage page;
        private int width;
        private int height;
        private int bitsPerPixel;
        private int xRes;
        private int yRes;

        internal ImGearRecImage(NativeContext context)
        {
            this.SetSettingsHandle(context);
        }

        internal void SetPage(ImGearRecPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Reads the image information from the engine into the fields that the properties return,
        /// as in ImGearRecStatistics.
        /// </summary>
        internal void Refresh()
        {
            ImageHeader header = new ImageHeader();
            int result = NativeRecognizer.kRecGetImgInfo(base.GetSettingsHandle().GetHandle(), page.GetHandle(), ImageIndex.II_CURRENT, ref header);
            RecognitionHelper.ThrowIfError(result);
            width = (int)header.Size.Width;
            height = (int)header.Size.Height;
            xRes = (int)header.DPI.Width;
            yRes = (int)header.DPI.Height;
            bitsPerPixel = header.BitsPerPixel;
        }

        /// <summary>
        /// Gets the width in pixels.
        /// </summary>
        public int Width { get { return width; } }

        /// <summary>
        /// Gets the height in pixels.
        /// </summary>
        public int Height { get { return height; } }

        /// <summary>
        /// Gets the number of bits per pixel.
        /// </summary>
        public int BitsPerPixel { get { return bitsPerPixel; } }

        /// <summary>
        /// Gets the horizontal resolution in dots per inch.
        /// </summary>
        public int XRes { get { return xRes; } }

        /// <summary>
        /// Gets the vertical resolution in dots per inch.
        /// </summary>
        public int YRes { get { return yRes; } }

        /// <summary>
        /// Gets the 256 palette entries of the image.
        /// </summary>
        public ImGearRGBQuad[] GetPalette()
        {
            // The engine writes the palette as 256 RGB triples.
            byte[] palette = new byte[768];
            int result = NativeRecognizer.kRecGetImgPalette(base.GetSettingsHandle().GetHandle(), page.GetHandle(), ImageIndex.II_CURRENT, palette);
            RecognitionHelper.ThrowIfError(result);
            ImGearRGBQuad[] entries = new ImGearRGBQuad[palette.Length / 3];
            for (int i = 0; i < entries.Length; i++)
                entries[i] = new ImGearRGBQuad(palette[i * 3], palette[i * 3 + 1], palette[i * 3 + 2]);
            return entries;
        }
    }
}
