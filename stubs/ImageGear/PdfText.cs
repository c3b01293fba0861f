// Stands in for the outside core imaging library: text, fonts, graphic states and colour spaces of
// the in-memory PDF model.
using System;
using System.Collections.Generic;
using System.Text;

namespace ImageGear.Formats.PDF
{
    /// <summary>TAGGED: index arguments of <see cref="ImGearPDEText"/> count runs.</summary>
    public enum ImGearPDETextFlags
    {
        TAGGED = 1
    }

    public sealed class ImGearPDETextState
    {
        /// <summary>Horizontal scale as a 16.16 fixed-point percentage; 100 when new.</summary>
        public int Scale { get; set; } = ImGearPDF.IntToFixed(100);

        /// <summary>0 fills the glyphs; 3 draws nothing (invisible text).</summary>
        public int RenderMode { get; set; }

        internal ImGearPDETextState Copy()
        {
            return (ImGearPDETextState)MemberwiseClone();
        }
    }

    /// <summary>One run of text with the font, graphic state, matrix and text state it was added with.</summary>
    public sealed class ImGearPDETextRun
    {
        internal ImGearPDETextRun(string text, ImGearPDEFont font, ImGearPDEGraphicState graphicState,
            ImGearPDETextState state, ImGearPDFFixedMatrix matrix, bool unicode)
        {
            Text = text;
            Font = font;
            GraphicState = graphicState;
            State = state;
            Matrix = matrix;
            Unicode = unicode;
        }

        public string Text { get; }
        public ImGearPDEFont Font { get; }
        public ImGearPDEGraphicState GraphicState { get; }
        public ImGearPDETextState State { get; internal set; }
        public ImGearPDFFixedMatrix Matrix { get; }

        /// <summary>True when added as Unicode text (seven-argument Add), false when added as text
        /// in the font's own encoding (eight-argument Add).</summary>
        public bool Unicode { get; }
    }

    /// <summary>A text element made of runs. The stand-in's glyphs are all 0.5 em wide.</summary>
    public sealed class ImGearPDEText : ImGearPDEElement
    {
        private readonly List<ImGearPDETextRun> runs = new List<ImGearPDETextRun>();

        public IReadOnlyList<ImGearPDETextRun> Runs
        {
            get { return runs; }
        }

        /// <summary>Inserts a run of Unicode text at run index; a null state means the default state.</summary>
        public void Add(ImGearPDETextFlags flags, int index, string text, ImGearPDEFont font,
            ImGearPDEGraphicState graphicState, ImGearPDETextState state, ImGearPDFFixedMatrix matrix)
        {
            runs.Insert(index, new ImGearPDETextRun(text, font, graphicState,
                state == null ? new ImGearPDETextState() : state.Copy(), matrix, true));
        }

        /// <summary>Inserts a run of text in the font's own encoding; reserved is ignored (callers pass null).</summary>
        public void Add(ImGearPDETextFlags flags, int index, string text, ImGearPDEFont font,
            ImGearPDEGraphicState graphicState, ImGearPDETextState state, ImGearPDFFixedMatrix matrix, object reserved)
        {
            runs.Insert(index, new ImGearPDETextRun(text, font, graphicState,
                state == null ? new ImGearPDETextState() : state.Copy(), matrix, false));
        }

        /// <summary>
        /// The box of a run in fixed point: from the matrix origin (H, V) on the baseline, as
        /// wide as 0.5 em per character at the horizontal size A, stretched by the run's scale,
        /// and as high as the vertical size D.
        /// </summary>
        public ImGearPDFFixedRect GetBBox(ImGearPDETextFlags flags, int index)
        {
            ImGearPDETextRun run = runs[index];
            double width = run.Text.Length * 0.5 * ImGearPDF.FixedToDouble(run.Matrix.A)
                * ImGearPDF.FixedToDouble(run.State.Scale) / 100.0;
            return new ImGearPDFFixedRect(run.Matrix.H, run.Matrix.V + run.Matrix.D,
                run.Matrix.H + ImGearPDF.DoubleToFixed(width), run.Matrix.V);
        }

        /// <summary>A copy of the run's text state; change it and give it back with RunSetState.</summary>
        public ImGearPDETextState GetState(ImGearPDETextFlags flags, int index)
        {
            return runs[index].State.Copy();
        }

        public void RunSetState(int index, ImGearPDETextState state)
        {
            runs[index].State = state.Copy();
        }
    }

    public sealed class ImGearPDEColorSpec
    {
        public ImGearPDEColorSpace Space { get; set; }
    }

    /// <summary>Line width, miter limit and flatness are 16.16 fixed point.</summary>
    public sealed class ImGearPDEGraphicState : ImGearPDFObject
    {
        public ImGearPDEColorSpec StrokeColorSpec { get; } = new ImGearPDEColorSpec();
        public ImGearPDEColorSpec FillColorSpec { get; } = new ImGearPDEColorSpec();
        public int MiterLimit { get; set; }
        public int Flatness { get; set; }
        public int LineWidth { get; set; }
    }

    /// <summary>Palette of an indexed colour space: HiVal is the highest index, LookUp holds
    /// three bytes (R, G, B) per entry.</summary>
    public sealed class ImGearPDEColorDataIndexed
    {
        public ImGearPDEColorSpace BaseColorSpace { get; set; }
        public int HiVal { get; set; }
        public byte[] LookUp { get; set; }
    }

    public sealed class ImGearPDEColorSpace : ImGearPDFObject
    {
        public ImGearPDEColorSpace(ImGearPDFAtom name)
            : this(name, null)
        {
        }

        public ImGearPDEColorSpace(ImGearPDFAtom name, ImGearPDEColorDataIndexed indexedData)
        {
            Name = new ImGearPDFAtom(name.String);
            IndexedData = indexedData;
        }

        public ImGearPDFAtom Name { get; }

        /// <summary>The palette of an indexed space, null for any other.</summary>
        public ImGearPDEColorDataIndexed IndexedData { get; }
    }

    public sealed class ImGearPDEFontAttrs
    {
        public ImGearPDFAtom Name { get; set; }
        public ImGearPDFAtom Type { get; set; }
        public ImGearPDFAtom Encoding { get; set; }
    }

    [Flags]
    public enum ImGearPDEFontCreateFlags
    {
        FORCE_EMBED = 1,
        SUBSET = 2,
        ENCODE_BY_GID = 4,
        TO_UNICODE = 8
    }

    /// <summary>A font of the host system. The stand-in keeps no font catalogue: every name is
    /// found.</summary>
    public sealed class ImGearPDFSysFont
    {
        private ImGearPDFSysFont(ImGearPDFAtom name, ImGearPDFAtom type)
        {
            Name = name;
            Type = type;
        }

        internal ImGearPDFAtom Name { get; }
        internal ImGearPDFAtom Type { get; }

        /// <summary>The flags are not used by the stand-in.</summary>
        public static ImGearPDFSysFont FindSysFont(ImGearPDEFontAttrs attrs, int flags)
        {
            return new ImGearPDFSysFont(new ImGearPDFAtom(attrs.Name.String), new ImGearPDFAtom(attrs.Type.String));
        }
    }

    /// <summary>A multi-byte (CID) encoding, by name.</summary>
    public sealed class ImGearPDFSysEncoding
    {
        public ImGearPDFSysEncoding(ImGearPDFAtom name)
        {
            Name = new ImGearPDFAtom(name.String);
        }

        internal ImGearPDFAtom Name { get; }
    }

    /// <summary>
    /// A font. One made from attributes is a simple font in the WinAnsi (Windows-1252) encoding
    /// and shows the characters that code page holds with codes from firstChar to lastChar. One
    /// made from a system font and a multi-byte encoding is a CID font and shows every character
    /// of the Basic Multilingual Plane that is not a control character.
    /// </summary>
    public sealed class ImGearPDEFont : ImGearPDFObject
    {
        private static readonly Encoding winAnsi = CodePagesEncodingProvider.Instance.GetEncoding(1252);
        private readonly ImGearPDEFontAttrs attributes;
        private readonly int firstChar;
        private readonly int lastChar;
        private readonly bool cid;

        /// <summary>A simple font; the reserved arguments are not used (callers pass null and 0).</summary>
        public ImGearPDEFont(ImGearPDEFontAttrs attrs, int firstChar, int lastChar, object reserved1,
            object reserved2, object reserved3, object reserved4, int reserved5, int reserved6, int reserved7)
        {
            attributes = attrs;
            this.firstChar = firstChar;
            this.lastChar = lastChar;
        }

        /// <summary>A CID font from a system font and a multi-byte encoding.</summary>
        public ImGearPDEFont(ImGearPDFSysFont sysFont, ImGearPDFSysEncoding encoding, ImGearPDFAtom name,
            ImGearPDEFontCreateFlags flags)
        {
            attributes = new ImGearPDEFontAttrs();
            attributes.Name = new ImGearPDFAtom(name.String);
            attributes.Type = sysFont.Type;
            attributes.Encoding = encoding.Name;
            CreateFlags = flags;
            cid = true;
        }

        /// <summary>The flags a CID font was made with; 0 for a simple font.</summary>
        public ImGearPDEFontCreateFlags CreateFlags { get; }

        /// <summary>Set by CreateToUnicodeNow.</summary>
        public bool HasToUnicode { get; private set; }

        /// <summary>Set by CreateWidthsNow.</summary>
        public bool HasWidths { get; private set; }

        /// <summary>Set by SubsetNow.</summary>
        public bool IsSubset { get; private set; }

        public ImGearPDEFontAttrs GetAttributes()
        {
            return attributes;
        }

        public bool IsTextRepresentable(string text)
        {
            foreach (char c in text)
            {
                if (!CanShow(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Each character the font cannot show, once, in order of first appearance.</summary>
        public IEnumerable<char> FindUnrepresentableCharacters(string text)
        {
            List<char> found = new List<char>();
            foreach (char c in text)
            {
                if (!CanShow(c) && !found.Contains(c))
                {
                    found.Add(c);
                }
            }
            return found;
        }

        public void CreateToUnicodeNow(ImGearPDFDocument document)
        {
            HasToUnicode = true;
        }

        public void CreateWidthsNow(ImGearPDFDocument document)
        {
            HasWidths = true;
        }

        public void SubsetNow(ImGearPDFDocument document)
        {
            IsSubset = true;
        }

        private bool CanShow(char c)
        {
            if (cid)
            {
                return !char.IsControl(c) && !char.IsSurrogate(c);
            }
            char[] chars = { c };
            byte[] bytes = winAnsi.GetBytes(chars);
            return bytes.Length == 1 && winAnsi.GetChars(bytes)[0] == c
                && bytes[0] >= firstChar && bytes[0] <= lastChar;
        }
    }
}
