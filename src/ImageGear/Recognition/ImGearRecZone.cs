using System;
using System.Collections.Generic;
using ImageGear.Core;

namespace ImageGear.Recognition {
    /// <summary>
    /// Provides information about one zone (area).
    /// </summary>
    /// <seealso cref="ImGearRecZonePage"/>
    /// <seealso cref="ImGearRecOutputManager"/>
    /// <preliminary/>
    public sealed class ImGearRecZone {
        /// <summary>
        /// Rect is never assigned beyond this default, so every zone reports a default rectangle.
        /// </summary>
        private IImGearRectangle _rect = default(ImGearRectangle);
        private ImGearRecFillingMethod _fillingMethod;
        private ImGearRecRecognitionModule _recognitionModule;
        private ImGearRecFilter _filter;
        private ImGearRecZoneType _zoneType;
        private ImGearRecZoneCheckingFlags _zoneChecking;
        private object _userData;
        private string _userDictionarySection;
        private ImGearRecCheckWordEventHandler _checkword;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearRecZone"/> class with no arguments.
        /// </summary>
        public ImGearRecZone() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearRecZone"/> class.
        /// </summary>
        /// <param name="fillingMethod">The way to fill the zone with pixels to be recognized.</param>
        /// <param name="recognitionModule">OCR recognition module.</param>
        public ImGearRecZone(ImGearRecFillingMethod fillingMethod,
            ImGearRecRecognitionModule recognitionModule) {
            // This assigns through the setters. All other settings keep their enum defaults (0).
            this.FillingMethod = fillingMethod;
            this.RecognitionModule = recognitionModule;
        }
        /// <summary>
        /// Gets the rectangle that represents the zone on the image.
        /// </summary>
        /// <value><see cref="ImGearRectangle"/> that represents the zone on the image.</value>
        public IImGearRectangle Rect { get { return _rect; } }
        /// <summary>
        /// Gets or sets a <see cref="ImGearRecFillingMethod">filling method</see>.
        /// </summary>
        /// <value><see cref="ImGearRecFillingMethod">Filling method</see>.</value>
        public ImGearRecFillingMethod FillingMethod { get { return _fillingMethod; } set { _fillingMethod = value; } }
        /// <summary>
        /// Gets or sets a <see cref="ImGearRecRecognitionModule">recognition module</see>.
        /// </summary>
        /// <value><see cref="ImGearRecRecognitionModule">OCR module</see>.</value>
        public ImGearRecRecognitionModule RecognitionModule { get { return _recognitionModule; } set { _recognitionModule = value; } }

        /// <summary>
        /// Gets or sets a <see cref="ImGearRecFilter">filter</see>.
        /// </summary>
        /// <value><see cref="ImGearRecFilter">filter</see></value>
        public ImGearRecFilter Filter { get { return _filter; } set { _filter = value; } }

        /// <summary>
        /// Gets or sets a <see cref="ImGearRecZoneType">zone type</see>.
        /// </summary>
        /// <value><see cref="ImGearRecZoneType">zone type</see>.</value>
        public ImGearRecZoneType Type { get { return _zoneType; } set { _zoneType = value; } }

        /// <summary>
        /// Gets or sets a <see cref="ImGearRecZoneCheckingFlags">zone checking flags</see>.
        /// </summary>
        /// <value><see cref="ImGearRecZoneCheckingFlags">zone checking flags</see>.</value>
        public ImGearRecZoneCheckingFlags Checking { get { return _zoneChecking; } set { _zoneChecking = value; } }

        /// <summary>
        /// Gets or sets a user-defined dictionary section. This section can be used during the recognition. The section is not checked.
        /// </summary>
        /// <value>user-defined dictionary section</value>
        public string UserDictionarySection {
            get { return _userDictionarySection; }
            set { _userDictionarySection = value; }
        }

        /// <summary>
        /// Occurs when <see cref="IImGearOcr"/> checks word when word is recognized.
        /// </summary>
        public event ImGearRecCheckWordEventHandler CheckWord {
            // A lock-free add retries the combine until no other thread has swapped the delegate
            // in between, so no concurrent subscription is lost.
            add { ImGearRecCheckWordEventHandler checkword;
                ImGearRecCheckWordEventHandler original;
                ImGearRecCheckWordEventHandler newHandler;
                checkword = this._checkword;
                do {
                    original = checkword;
                    newHandler = (ImGearRecCheckWordEventHandler)Delegate.Combine(original,
                        value);
                    checkword = System.Threading.Interlocked.CompareExchange
                        (ref this._checkword,
                        newHandler, original);
                } while (checkword != original);
            }
            // Removal uses the same compare-exchange loop. Removing a handler that was never added
            // leaves the list unchanged.
            remove { ImGearRecCheckWordEventHandler checkword;
                ImGearRecCheckWordEventHandler original;
                ImGearRecCheckWordEventHandler newHandler;
                checkword = this._checkword;
                do {
                    original = checkword;
                    newHandler = (ImGearRecCheckWordEventHandler)Delegate.Remove(original,
                        value);
                    checkword = System.Threading.Interlocked.CompareExchange
                        (ref this._checkword,
                        newHandler, original);
                } while (checkword != original);
            }
        }

        /// <summary>
        /// Gets or sets the user defined data.
        /// </summary>
        /// <value>The value that represents user defined data.</value>
        public object UserData {
            get { return _userData; }
            set { _userData = value; }
        }

        /// <summary>
        /// Gets a value indicating whether event <see cref="ImGearRecZone.CheckWord"/> is used or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if <see cref="ImGearRecZone.CheckWord"/> event is used; otherwise, <c>false</c>.
        /// </value>
        public bool CheckWordIsUsed { get { return _checkword != null; } }
        /// <summary>
        /// The field is read once, so a concurrent clear cannot leave the call with null.
        /// </summary>
        internal void RaiseCheckWord(ImGearRecCheckWordEventArgs args) {
            ImGearRecCheckWordEventHandler checkword = _checkword;
            if (checkword == null) {
                return;
            }
            checkword(this, args);
        }
        /// <summary>
        /// Clears out the <see cref="ImGearRecZone.CheckWord"/> event.
        /// </summary>
        public void ClearCheckWord() {
            // Every subscriber is dropped with a plain write, outside the compare-exchange
            // protocol used by add and remove.
            _checkword = null;
        }
    }
}
