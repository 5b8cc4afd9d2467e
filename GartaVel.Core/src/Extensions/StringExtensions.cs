/*
 * Parses text into enum type T ignoring case; Enum.Parse throws on unknown names.
 */
using System;

namespace GartaVel.Core.Extensions
{
    public static class StringExtensions
    {
        public static T ToEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
