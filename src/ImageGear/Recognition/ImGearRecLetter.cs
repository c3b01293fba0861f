using ImageGear.Core;
using Recognition.Interop;

namespace ImageGear.Recognition
{
    /// <summary>
    /// One recognized letter of a page, with its place and its attributes.
    /// </summary>
    public sealed class ImGearRecLetter
    {
        private char code;
        private ImGearRectangle rect;
        private ushort baseline;
        private ushort capitalLetterHeight;
        private ImGearRecMakeupInfo makeup;
        private ImGearRecFontFlags fontAttribute;
        private ImGearRecLanguage language;
        // Kept so that letters handed back with SetLetters stay rejected as the engine found them.
        private ushort rejected;

        internal ImGearRecLetter(NativeLetter letter)
        {
            this.code = (char)letter.Code;
            this.rect = new ImGearRectangle();
            this.rect.Left = letter.Left;
            this.rect.Top = letter.Top;
            this.rect.Right = letter.Right;
            this.rect.Bottom = letter.Bottom;
            this.baseline = letter.Baseline;
            this.capitalLetterHeight = letter.CapitalLetterHeight;
            this.makeup = (ImGearRecMakeupInfo)letter.Makeup;
            this.fontAttribute = (ImGearRecFontFlags)letter.FontAttribute;
            this.language = (ImGearRecLanguage)letter.Language;
            this.rejected = letter.Rejected;
        }

        internal void CopyToNative(NativeLetter letter)
        {
            letter.Code = this.code;
            letter.Left = this.rect.Left;
            letter.Top = this.rect.Top;
            letter.Right = this.rect.Right;
            letter.Bottom = this.rect.Bottom;
            letter.Baseline = this.baseline;
            letter.CapitalLetterHeight = this.capitalLetterHeight;
            letter.Makeup = (ushort)this.makeup;
            letter.FontAttribute = (ushort)this.fontAttribute;
            letter.Language = (int)this.language;
            letter.Rejected = this.rejected;
        }

        /// <summary>
        /// Gets or sets the character code.
        /// </summary>
        public char Code
        {
            get
            {
                return this.code;
            }
            set
            {
                this.code = value;
            }
        }

        /// <summary>
        /// Gets the bounding box of the letter in image pixels.
        /// </summary>
        public ImGearRectangle Rect
        {
            get
            {
                return this.rect;
            }
        }

        /// <summary>
        /// Gets the vertical position of the baseline in image pixels.
        /// </summary>
        public ushort Baseline
        {
            get
            {
                return this.baseline;
            }
        }

        /// <summary>
        /// Gets or sets the height of a capital letter of the letter's font in image pixels.
        /// </summary>
        public ushort CapitalLetterHeight
        {
            get
            {
                return this.capitalLetterHeight;
            }
            set
            {
                this.capitalLetterHeight = value;
            }
        }

        /// <summary>
        /// Gets the makeup flags, such as the end of a word or a line.
        /// </summary>
        public ImGearRecMakeupInfo Makeup
        {
            get
            {
                return this.makeup;
            }
        }

        /// <summary>
        /// Gets the font attributes.
        /// </summary>
        public ImGearRecFontFlags FontAttribute
        {
            get
            {
                return this.fontAttribute;
            }
        }

        /// <summary>
        /// Gets the language of the letter.
        /// </summary>
        public ImGearRecLanguage Language
        {
            get
            {
                return this.language;
            }
        }
    }
}
