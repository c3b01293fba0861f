/*
 * Carries one word to be checked, fixed at construction, and an opinion that starts as UNRESOLVED
 * and that an event handler may change.
 */
namespace ImageGear.Recognition
{
    using System;

    public sealed class ImGearRecCheckWordEventArgs : EventArgs
    {
        private readonly string checkWord;
        private ImGearRecCheckWordOpinion opinion;

        internal ImGearRecCheckWordEventArgs(string checkWord)
        {
            this.checkWord = checkWord;
            this.opinion = ImGearRecCheckWordOpinion.UNRESOLVED;
        }

        public string CheckWord
        {
            get
            {
                return this.checkWord;
            }
        }

        /// <summary>
        /// Stays UNRESOLVED unless a handler assigns a value.
        /// </summary>
        public ImGearRecCheckWordOpinion Opinion
        {
            get
            {
                return this.opinion;
            }
            set
            {
                this.opinion = value;
            }
        }
    }
}
