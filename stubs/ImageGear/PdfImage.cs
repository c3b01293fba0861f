// Stands in for the outside core imaging library: images and filters of the in-memory PDF model.
using System;
using System.Collections.Generic;

namespace ImageGear.Formats.PDF
{
    [Flags]
    public enum ImGearPDEImageAttrFlags
    {
        DATA_OWNER = 1,
        INDEXED = 2
    }

    public sealed class ImGearPDEImageAttrs
    {
        public ImGearPDEImageAttrFlags Flags { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int BitsPerComponent { get; set; }
    }

    [Flags]
    public enum ImGearPDEImageDataFlags
    {
        NONE = 0
    }

    public enum ImGearPDFTextEncoding
    {
        PDF_WIN_ANSI,
        PDF_MAC_ROMAN
    }

    /// <summary>One filter: its name and the parameters to decode and encode with.</summary>
    public sealed class ImGearPDEFilterSpec
    {
        public ImGearPDFAtom Name { get; set; }
        public ImGearPDFBasDict DecodeParams { get; set; }
        public ImGearPDFBasDict EncodeParams { get; set; }
    }

    /// <summary>Filters in the order they were added.</summary>
    public sealed class ImGearPDEFilterArray
    {
        private readonly List<ImGearPDEFilterSpec> specs = new List<ImGearPDEFilterSpec>();

        public int Count
        {
            get { return specs.Count; }
        }

        public ImGearPDEFilterSpec this[int index]
        {
            get { return specs[index]; }
        }

        public void AddSpec(ImGearPDEFilterSpec spec)
        {
            specs.Add(spec);
        }
    }

    /// <summary>An image element: its attributes, placement matrix, colour space, filters and the
    /// uncompressed pixel data as given.</summary>
    public sealed class ImGearPDEImage : ImGearPDEElement
    {
        /// <summary>The reserved arguments are not used (callers pass null).</summary>
        public ImGearPDEImage(ImGearPDEImageAttrs attrs, ImGearPDFFixedMatrix matrix, ImGearPDEImageDataFlags flags,
            ImGearPDEColorSpace colorSpace, object reserved1, ImGearPDEFilterArray filters, object reserved2, byte[] data)
        {
            Attributes = attrs;
            Matrix = matrix;
            DataFlags = flags;
            ColorSpace = colorSpace;
            Filters = filters;
            Data = data;
        }

        public ImGearPDEImageAttrs Attributes { get; }
        public ImGearPDFFixedMatrix Matrix { get; }
        public ImGearPDEImageDataFlags DataFlags { get; }
        public ImGearPDEColorSpace ColorSpace { get; }
        public ImGearPDEFilterArray Filters { get; }
        public byte[] Data { get; }
    }
}
