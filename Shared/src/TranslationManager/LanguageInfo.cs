namespace TranslationManager
{
    /// <summary>
    /// A language that a resource holds: its culture code and the name shown to the user.
    /// </summary>
    public class LanguageInfo
    {
        public LanguageInfo(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public string Code { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// ToString returns the display name, which is the text a ComboBox shows for each item.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
