// Stand-in for I2 Localization (localization plug-in): LocalizedString, a term that converts to and from string.
namespace I2.Loc
{
    [System.Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator LocalizedString(string term)
        {
            return new LocalizedString { mTerm = term };
        }

        // the text is the term itself (no translation tables); unset gives ""
        public static implicit operator string(LocalizedString s)
        {
            return s.mTerm ?? "";
        }

        public override string ToString()
        {
            return this;
        }
    }
}
