using System;
using ImageGear.Formats;
using ImageGear.Formats.PDF;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Provides options for the PDF formatted output. 
    /// </summary>
    public sealed class ImGearRecPDFOutputOptions
    {
        // Private fields.
        private Boolean visibleText;
        /// <summary>
        /// Unset fields keep default values: false, the default compression value, and null fonts.
        /// </summary>
        private Boolean forceProportional;
        private Boolean useUnicodeText;
        private ImGearCompressions imageCompression;
        private ImGearPDEFont fontSerif;
        private ImGearPDEFont fontSans;
        private ImGearPDEFont fontCourier;
        /// <summary>
        /// This is the only option that defaults to true, so a new options object outputs the image
        /// with no visible text.
        /// </summary>
        private Boolean visibleImage = true;

        /// <summary>
        /// Indicates whether the image shall be output to the formatted file.
        /// </summary>
        public Boolean VisibleImage
        {
            get
            {
                return (visibleImage);
            }
            set
            {
                visibleImage = value;
            }
        }

        /// <summary>
        /// Indicates whether the text shall be output to the formatted file.
        /// </summary>
        public Boolean VisibleText
        {
            get
            {
                return (visibleText);
            }
            set
            {
                visibleText = value;
            }
        }

        /// <summary>
        /// Forces the use of proportional font.
        /// </summary>
        public Boolean ForceProportional
        {
            get
            {
                return (forceProportional);
            }
            set
            {
                forceProportional = value;
            }
        }

        /// <summary>
        /// Activates the use of the Unicode text.
        /// </summary>
        public Boolean UseUnicodeText
        {
            get
            {
                return (useUnicodeText);
            }
            set
            {
                useUnicodeText = value;
            }
        }

        /// <summary>
        /// The image compression.
        /// </summary>
        public ImGearCompressions ImageCompression
        {
            get
            {
                return (imageCompression);
            }
            set
            {
                imageCompression = value;
            }
        }

        /// <summary>
        /// The Serif font.
        /// </summary>
        public ImGearPDEFont FontSerif
        {
            get
            {
                return (fontSerif);
            }
            set
            {
                fontSerif = value;
            }
        }

        /// <summary>
        /// The Sans font.
        /// </summary>
        public ImGearPDEFont FontSans
        {
            get
            {
                return (fontSans);
            }
            set
            {
                fontSans = value;
            }
        }

        /// <summary>
        /// The Courier font.
        /// </summary>
        public ImGearPDEFont FontCourier
        {
            get
            {
                return (fontCourier);
            }
            set
            {
                fontCourier = value;
            }
        }
    }
}
