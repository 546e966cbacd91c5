using I2.Loc;

/// <summary>
/// Reads terms through I2 Localization. An unknown term comes back as the term itself, so a missing
/// text shows its key instead of nothing.
/// </summary>
public static class Loca
{
    public static string GetLocalizedString(string term)
    {
        string text = LocalizationManager.GetTranslation(term);
        if (text == null)
        {
            return term;
        }
        return text;
    }

    /// <summary>
    /// Replaces the "{[paramName]}" placeholder, e.g. "{[value]}" in "+{[value]} points".
    /// </summary>
    public static string GetLocalizedStringWithParam(string term, string paramName, string value)
    {
        return GetLocalizedString(term).Replace("{[" + paramName + "]}", value);
    }
}
