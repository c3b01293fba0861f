/*
 * Immutable value holding a code page's name, description and output type, built only through the
 * internal constructor, as ImGearRecCodePageCollection does from native queries. A default
 * instance has a null name and a null description.
 */
namespace ImageGear.Recognition 
{
    public struct ImGearRecCodePage
    {
        private string name;
        private string description;
        private ImGearRecOutputCodePageType type;

        internal ImGearRecCodePage(string name, string description, ImGearRecOutputCodePageType type)
        {
            this.name = name;
            this.description = description;
            this.type = type;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
        }

        public ImGearRecOutputCodePageType Type
        {
            get
            {
                return this.type;
            }
        }
    }
}
