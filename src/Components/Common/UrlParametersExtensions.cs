/*
 * Provides typed readers for a parsed query-string dictionary, each built on GetStringParameter,
 * so a missing key, a null dictionary or an empty value all give null. The scalar readers use
 * TryParse and return null rather than throwing on malformed text. The array readers split on
 * commas and differ in how they handle one bad element. ParseEnum backs both enum readers.
 */
using System.Linq;
using System.Web;
using Microsoft.Extensions.Primitives;

namespace CalnoLix.WebUI.Components.Common;

public static class UrlParametersExtensions
{
    public static string? GetStringParameter(this Dictionary<string, StringValues> queryParameters, string key)
    {
        if (queryParameters == null || !queryParameters.TryGetValue(key, out StringValues value) || StringValues.IsNullOrEmpty(value))
        {
            return null;
        }

        // When a key holds several values, StringValues.ToString joins them with commas, and the
        // array readers then split on those commas.
        return value.ToString();
    }

    public static int? GetIntParameter(this Dictionary<string, StringValues> queryParameters, string key)
    {
        var value = queryParameters.GetStringParameter(key);
        // Uses the current culture; out-of-range text such as 3000000000 fails to parse and gives
        // null.
        if (string.IsNullOrEmpty(value) || !int.TryParse(value, out int result))
        {
            return null;
        }
        return result;
    }

    public static bool TryGetIntParameter(this Dictionary<string, StringValues> queryParameters, string key, out int intParameter)
    {
        var value = queryParameters.GetStringParameter(key);
        if (string.IsNullOrEmpty(value) || !int.TryParse(value, out int result))
        {
            // The out value is 0 on failure, so callers must check the return value to tell a
            // missing key from a real 0.
            intParameter = 0;
            return false;
        }
        intParameter = result;
        return true;
    }

    public static long? GetLongParameter(this Dictionary<string, StringValues> queryParameters, string key)
    {
        var value = queryParameters.GetStringParameter(key);
        if (string.IsNullOrEmpty(value) || !long.TryParse(value, out long result))
        {
            return null;
        }
        return result;
    }

    public static decimal? GetDecimalParameter(this Dictionary<string, StringValues> queryParameters, string key)
    {
        var value = queryParameters.GetStringParameter(key);
        if (string.IsNullOrEmpty(value) || !decimal.TryParse(value, out decimal result))
        {
            return null;
        }
        return result;
    }

    public static double? GetDoubleParameter(this Dictionary<string, StringValues> queryParameters, string key)
    {
        var value = queryParameters.GetStringParameter(key);
        if (string.IsNullOrEmpty(value) || !double.TryParse(value, out double result))
        {
            return null;
        }
        return result;
    }

    public static bool? GetBoolParameter(this Dictionary<string, StringValues> queryParameters, string key)
    {
        var value = queryParameters.GetStringParameter(key);
        if (string.IsNullOrEmpty(value) || !bool.TryParse(value, out bool result))
        {
            return null;
        }
        return result;
    }

    public static DateTime? GetDateTimeParameter(this Dictionary<string, StringValues> queryParameters, string key)
    {
        var value = queryParameters.GetStringParameter(key);
        // Parsing follows the current culture, so the same text can give different dates, or none,
        // under different cultures.
        if (string.IsNullOrEmpty(value) || !DateTime.TryParse(value, out DateTime result))
        {
            return null;
        }
        return result;
    }

    public static Guid? GetGuidParameter(this Dictionary<string, StringValues> queryParameters, string key)
    {
        var value = queryParameters.GetStringParameter(key);
        if (string.IsNullOrEmpty(value) || !Guid.TryParse(value, out Guid result))
        {
            return null;
        }
        return result;
    }

    public static T[]? GetEnumArrayParameter<T>(this Dictionary<string, StringValues> queryParameters, string key, T[]? defaultValue = null)
        where T : struct, Enum
    {
        var value = queryParameters.GetStringParameter(key);
        // Decoding runs after the lookup, so an encoded comma such as %2C still becomes a
        // separator; a null value stays null.
        value = HttpUtility.UrlDecode(value);
        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }

        try
        {
            var arrayValues = value.Split(',');
            var result = new List<T>(arrayValues.Length);
            
            foreach (var item in arrayValues)
            {
                var parsedValue = ParseEnum<T>(item);
                if (!parsedValue.HasValue)
                {
                    // A single unrecognized item rejects the whole list with null rather than
                    // defaultValue. For example, A,x gives null, while an absent key gives
                    // defaultValue.
                    return null;
                }
                result.Add(parsedValue.Value);
            }
            
            // Split of a non-empty string always yields at least one item, and each item is either
            // added or ends the method. So the count is never zero here, and defaultValue comes
            // only from the earlier checks.
            return result.Count > 0 ? result.ToArray() : defaultValue;
        }
        catch
        {
            return defaultValue;
        }
    }

    public static T? GetEnumParameter<T>(this Dictionary<string, StringValues> queryParameters, string key)
        where T : struct, Enum
    {
        var value = queryParameters.GetStringParameter(key);
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }
        return ParseEnum<T>(value);
    }

    public static string[]? GetStringArrayParameter(this Dictionary<string, StringValues> queryParameters, string key)
    {
        var value = queryParameters.GetStringParameter(key);
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }
        // Items are neither trimmed nor checked, so a,,b gives three entries, one of them empty.
        return value.Split(',');
    }

    public static int[]? GetIntArrayParameter(this Dictionary<string, StringValues> queryParameters, string key)
    {
        var value = queryParameters.GetStringParameter(key);
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }
        
        try
        {
            // int.Parse throws on any bad item, and the catch turns that into null for the whole
            // array.
            return value.Split(',').Select(int.Parse).ToArray();
        }
        catch
        {
            return null;
        }
    }

    public static List<string> GetStringValuesList(this Dictionary<string, StringValues> queryParameters, string key)
    {
        if (queryParameters == null || !queryParameters.TryGetValue(key, out StringValues values))
        {
            return new List<string>();
        }
        
        // Unlike the other readers, this keeps each value separate and returns an empty list, not
        // null, when the key is absent.
        return values.ToList();
    }

    private static T? ParseEnum<T>(string value) where T : struct, Enum
    {
        // The true argument makes name matching case-insensitive; Enum.TryParse also accepts
        // numeric text here.
        if (Enum.TryParse<T>(value, true, out T result))
        {
            return result;
        }
        
        if (int.TryParse(value, out int intValue) && Enum.IsDefined(typeof(T), intValue))
        {
            return (T)Enum.ToObject(typeof(T), intValue);
        }
        
        return null;
    }
}
