namespace CalnoLix.Models;

public static class TypeExtensions
{
    /// <summary>
    /// The distinct values of an enum in ascending order; names that alias one value give it once.
    /// </summary>
    public static T[] GetEnumValues<T>(this Type enumType) where T : struct, Enum
    {
        if (enumType != typeof(T))
            throw new ArgumentException($"{enumType} is not {typeof(T)}.", nameof(enumType));

        return Enum.GetValues<T>().Distinct().ToArray();
    }
}
