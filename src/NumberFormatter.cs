/*
 * Formats numbers and other IFormattable values with German culture rules, picking the .NET format
 * string through a small lookup keyed by FormatType. The culture is created lazily and cached in a
 * static field, and it can be replaced through the setter. A FormatException is logged to
 * Crashlytics and the value falls back to its plain ToString.
 */
using Fabric.Crashlytics;
using System;
using System.Collections.Generic;
using System.Globalization;

public class NumberFormatter
{
    public enum FormatType
    {
        N0,
        F,
        P0
    }

    public static CultureInfo Culture_deDE
    {
        get
        {
            // A null assignment through the setter makes the next read create de-DE again.
            if (culture_deDE == null)
            {
                culture_deDE = CultureInfo.CreateSpecificCulture("de-DE");
            }
            return culture_deDE;
        }
        set
        {
            culture_deDE = value;
        }
    }

    private static CultureInfo culture_deDE;

    private static readonly Dictionary<FormatType, string> m_formatTypes = new Dictionary<FormatType, string>()
    {
        { FormatType.N0, "N0" },
        { FormatType.F, "F" },
        { FormatType.P0, "P0" }, 
    };

    public static string Format(FormatType type, IFormattable value)
    {
        try
        {
            string str = "G";
            // TryGetValue always assigns its out argument, so on a miss str becomes null rather
            // than keeping "G".
            m_formatTypes.TryGetValue(type, out str);
            // In de-DE, for example, N0 turns 1234567 into "1.234.567" and F turns 3.5 into
            // "3,50".
            return value.ToString(str, Culture_deDE);
        }
        catch (FormatException e)
        {
            Crashlytics.Log(e.Message);
            return value.ToString();
        }
    }
}
