namespace ImageGear.Recognition {
    /// <summary>
    /// Represents a recognition user dictionary sample.
    /// </summary>
    /// <example>
    /// C# example:
    /// <code lang="cs">
    /// // To add user dictionary item:
    /// ImGearRecUDItem item = new ImGearRecUDItem("sectionName", "itemText");
    /// // To remove user dictionary item:
    /// ImGearRecUDItem item = new ImGearRecUDItem("sectionName", "itemText", true);
    /// // To change it
    /// item.SectionName = "other section name";
    /// </code>
    /// Visual Basic .Net example:
    /// <code lang="vbnet">
    /// ' To add user dictionary item:
    /// Dim item As New ImGearRecUDItem("sectionName", "itemText")
    /// ' To remove user dictionary item:
    /// Dim item As New ImGearRecUDItem("sectionName", "itemText", True)
    /// ' To change it
    /// item.SectionName = "other section name"
    /// </code>
    /// </example>
    /// <seealso cref="ImGearRecUserDictionary"/>
    public sealed class ImGearRecUDItem {
        /// <summary>
        /// The item is a plain holder with no validation, so null or empty section and text pass
        /// through to the dictionary calls.
        /// </summary>
        private string _itemText;
        private string _sectionName;
        private bool _isRegExp;
        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearRecUDItem"/> class.
        /// </summary>
        /// <param name="sectionName">The section name of item.</param>
        /// <param name="itemText">The text of item.</param>
        public ImGearRecUDItem(string sectionName, string itemText) {
            // This goes through the property setters, so any future setter logic also applies at
            // construction.
            this.SectionName = sectionName;
            this.ItemText = itemText;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearRecUDItem"/> class.
        /// </summary>
        /// <param name="sectionName">The section name of item.</param>
        /// <param name="itemText">The text of item.</param>
        /// <param name="isRegularExpression">if set to <c>true</c> [is regular expression].</param>
        public ImGearRecUDItem(string sectionName, string itemText,
            bool isRegularExpression) {
            this.SectionName = sectionName;
            this.ItemText = itemText;
            this.IsRegExp = isRegularExpression;
        }
        /// <summary>
        /// Gets or sets the text of the item.
        /// </summary>
        /// <value>The text of item.</value>
        public string ItemText { get { return _itemText; } set { _itemText = value; } }

        /// <summary>
        /// Gets or sets the section name of the item.
        /// </summary>
        /// <value>The section name of item.</value>
        public string SectionName { get { return _sectionName; } set { _sectionName = value; } }
        /// <summary>
        /// Gets or sets a value indicating whether item is regular expression or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if item is regular expression; otherwise, <c>false</c>.
        /// </value>
        public bool IsRegExp { get { return _isRegExp; } set { _isRegExp = value; } }
    }
}
