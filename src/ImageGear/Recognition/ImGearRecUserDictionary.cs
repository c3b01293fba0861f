using System;
using System.Collections;
using System.Text;
using ImageGear.Core;
using Recognition.Interop;
using App.Layout;
using ImageHeaders;

namespace ImageGear.Recognition {
    /// <summary>
    /// Represents an object that works with user dictionary.
    /// </summary>
    /// <example>
    /// C# example:
    /// <code lang="cs">
    /// ImGearRecOutputManager outputManager = new ImGearRecOutputManager();
    /// ImGearRecUserDictionary userDictionary = outputManager.Settings.UserDictionary;
    /// // Add a user dictionary item
    /// userDictionary.AddItem(new ImGearRecUDItem("SectionName", "ItemName"));
    /// // Save a dictionary
    /// userDictionary.Save(@"..\..\..\..\..\..\..\images\RecDictionary\UD.TXT");
    /// // Load a dictionary
    /// userDictionary.Load(@"..\..\..\..\..\..\..\images\RecDictionary\UD.TXT");
    /// // Get all section names
    /// string[] sectionNames = userDictionary.GetSections();
    /// // Get all items
    /// ImGearRecUDItem[] items = userDictionary.GetItems("SectionName");
    /// // Delete item
    /// userDictionary.DeleteItem(new ImGearRecUDItem("SectionName", "ItemName"));
    /// // Close dictionary
    /// userDictionary.Close();
    /// </code>
    /// Visual Basic .Net example:
    /// <code lang="vbnet">
    /// Dim outputManager As New ImGearRecOutputManager()
    /// Dim userDictionary As ImGearRecUserDictionary = outputManager.Settings.UserDictionary
    /// ' Add a user dictionary item
    /// userDictionary.AddItem(New ImGearRecUDItem("SectionName", "ItemName"))
    /// ' Save a dictionary
    /// userDictionary.Save("UD.TXT")
    /// ' Load a dictionary
    /// userDictionary.Load("UD.TXT")
    /// ' Get all section names
    /// Dim sectionNames() As String = userDictionary.GetSections()
    /// ' Get all items
    /// Dim items As ImGearRecUDItem = userDictionary.GetItems("SectionName")
    /// ' Delete item
    /// userDictionary.DeleteItem(New ImGearRecUDItem("SectionName", "ItemName"))
    /// ' Close dictionary
    /// userDictionary.Close()
    /// </code></example>
    /// <seealso cref="ImGearRecUDItem"/>
    /// <seealso cref="ImGearRecRecognitionSettings">
    /// </seealso>
    public sealed class ImGearRecUserDictionary :
        ImGearRecSettingsCollectionObjectBase {
        /// <summary>
        /// This is the native code that ends section and item enumeration. Any other nonzero code
        /// is raised as an error.
        /// </summary>
        private const int NoMoreItems = (int)ImGearRecErrorCodes.SPL_NOMORE_WARN;
        /// <summary>
        /// _isLoaded tracks whether a dictionary is open. _isMaintenanceOpen tracks whether
        /// maintenance mode has been opened on it.
        /// </summary>
        private bool _isLoaded;
        private bool _isMaintenanceOpen;
        internal ImGearRecUserDictionary(NativeContext handle) {
            SetSettingsHandle(handle);
        }
        /// <summary>
        /// Every edit or query needs a loaded dictionary and opens maintenance mode lazily once.
        /// Later calls skip reopening until Close.
        /// </summary>
        private void OpenMaintenance() {
            if (!_isLoaded) {
                ImGearException.ThrowError(ImGearErrorCodes.DICTIONARY_NOT_LOADED,
                    Resources.LocalStringTable.GetString(1539843561));
            }
            if (_isMaintenanceOpen) {
                return;
            }
            int error = NativeRecognizer.kRecOpenMaintenanceUD
                (base.GetSettingsHandle().GetHandle());
            RecognitionHelper.ThrowIfError(error);
            _isMaintenanceOpen = true;
        }

        /// <summary>
        /// Gets a value indicating if the user dictionary has been modified.
        /// </summary>
        /// <value><c>True</c> if the user dictionary has been modified; otherwise <c>false</c>.</value>
        public bool Modified {
            get {
                int isModified;
                int error = NativeRecognizer.kRecGetUDState
                    (base.GetSettingsHandle().GetHandle(), out isModified);
                RecognitionHelper.ThrowIfError(error);
                return isModified != 0;
            }
        }
        /// <summary>
        /// Closes the dictionary.
        /// </summary>
        public void Close() {
            if (!_isLoaded) {
                return;
            }
            // Maintenance mode is closed only if it was opened. If closing throws, both flags stay
            // set.
            if (_isMaintenanceOpen) {
                int error = NativeRecognizer.kRecCloseMaintenanceUD(
                    base.GetSettingsHandle().GetHandle());
                RecognitionHelper.ThrowIfError(error);
                _isMaintenanceOpen = false;
            }
            _isLoaded = false;
        }
        /// <summary>
        /// Loads the dictionary from specified path.
        /// </summary>
        /// <param name="path">The path of file.</param>
        public void Load(string path) {
            Load(path, null);
        }
        /// <summary>
        /// Loads the dictionary from specified path and selects default section.
        /// </summary>
        /// <param name="path">The path to dictionary file.</param>
        /// <param name="defaultSectionName">Default name of section.</param>
        public void Load(string path, string defaultSectionName) {
            // Any currently open dictionary is closed first, so loading never stacks maintenance
            // sessions.
            this.Close();
            int error = 0;
            // A null section is passed as a null pointer so that the engine picks its own default.
            if (defaultSectionName == null) {
                error = NativeRecognizer.kRecSetUserDictionary(
                    base.GetSettingsHandle().GetHandle(), path, IntPtr.Zero);
            } else {
                error = NativeRecognizer.kRecSetUserDictionary(
                    base.GetSettingsHandle().GetHandle(), path, defaultSectionName);
            }
            RecognitionHelper.ThrowIfError(error);
            // The loaded flag is set only after a successful native call, so a failed Load leaves
            // the object unloaded.
            _isLoaded = true;
        }
        /// <summary>
        /// Creates a new dictionary.
        /// </summary>
        public void Create() {
            Create(null);
        }
        /// <summary>
        /// Creates a new dictionary and selects a default section.
        /// </summary>
        /// <param name="defaultSectionName">Default name of the section.</param>
        public void Create(string defaultSectionName) {
            Close();
            // A null path asks for an empty new dictionary. A null section is marshalled as a
            // string here.
            int error = NativeRecognizer.kRecSetUserDictionary(
                base.GetSettingsHandle().GetHandle(), null, defaultSectionName);
            RecognitionHelper.ThrowIfError(error);
            _isLoaded = true;
        }
        /// <summary>
        /// Saves the dictionary to a specified file.
        /// </summary>
        /// <param name="path">The path of file.</param>
        public void Save(string path) {
            // Saving also requires a loaded dictionary and enters maintenance mode.
            OpenMaintenance();
            int error = NativeRecognizer.kRecSaveUD(
                base.GetSettingsHandle().GetHandle(), path, TextSource.TEXT);
            RecognitionHelper.ThrowIfError(error);
        }
        /// <summary>
        /// Adds the specified item to dictionary. If item.IsRegExp is set to <c>true</c>, item is regular expression, otherwise not.
        /// </summary>
        /// <param name="item">The item to add to dictionary.</param>
        public void AddItem(ImGearRecUDItem item) {
            OpenMaintenance();
            int error = NativeRecognizer.kRecAddItemUD(
                base.GetSettingsHandle().GetHandle(),
                item.SectionName, item.ItemText, item.IsRegExp ? 1 : 0);
            RecognitionHelper.ThrowIfError(error);
        }
        /// <summary>
        /// Deletes the specified item from dictionary. Item becomes regular expression if item.IsRegExp is set to <c>true</c>, otherwise not.
        /// </summary>
        /// <param name="item">The item to delete from dictionary.</param>
        public void DeleteItem(ImGearRecUDItem item) {
            OpenMaintenance();
            int error = NativeRecognizer.kRecDeleteItemUD(
                base.GetSettingsHandle().GetHandle(),
                item.SectionName, item.ItemText, item.IsRegExp ? 1 : 0);
            RecognitionHelper.ThrowIfError(error);
        }
        /// <summary>
        /// Gets the list of all items in specified section name.
        /// </summary>
        /// <param name="sectionName">Name of the section.</param>
        /// <returns>List of <see cref="ImGearRecUDItem"/>s in specified section.</returns>
        public ImGearRecUDItem[] GetItems(string sectionName) {
            OpenMaintenance();
            ArrayList array = new ArrayList();
            StringBuilder value = new StringBuilder(256);
            uint regExp;
            int error = NativeRecognizer.kRecGetFirstItemUD(
                base.GetSettingsHandle().GetHandle(),
                sectionName, value, value.Capacity, out regExp);
            // The error is checked inside the loop so that only the end code stops cleanly. The
            // buffer is reused, so each value is copied out with ToString.
            while (error != NoMoreItems) {
                RecognitionHelper.ThrowIfError(error);
                // Items take the requested section name, not one read back from the engine.
                ImGearRecUDItem item = new ImGearRecUDItem(sectionName, value.ToString(),
                    regExp != 0);
                array.Add(item);
                error = NativeRecognizer.kRecGetNextItemUD(
                    base.GetSettingsHandle().GetHandle(),
                    value, value.Capacity, out regExp);
            }
            // An empty section yields an empty array, not null.
            return (ImGearRecUDItem[])array.ToArray(typeof(ImGearRecUDItem));
        }
        /// <summary>
        /// Gets the list of all all available section names.
        /// </summary>
        /// <returns>List of section names.</returns>
        public string[] GetSections() {
            OpenMaintenance();
            ArrayList array = new ArrayList();
            StringBuilder value = new StringBuilder(256);
            int error = NativeRecognizer.kRecGetFirstSectionUD(
                base.GetSettingsHandle().GetHandle(),
                value, value.Capacity);
            // This uses the same termination rule as GetItems. A dictionary with no sections gives
            // an empty array.
            while (error != NoMoreItems) {
                RecognitionHelper.ThrowIfError(error);
                array.Add(value.ToString());
                error = NativeRecognizer.kRecGetNextSectionUD(
                    base.GetSettingsHandle().GetHandle(),
                    value, value.Capacity);
            }
            return (string[])array.ToArray(typeof(string));
        }
    }
}
