/*
 * Round-trips .NET objects through Java.Lang.Object slots using JavaHolder: ToJavaObject wraps a
 * value, and ToNetObject unwraps it and then disposes the wrapper.
 */
using System;

namespace GartaVel.Droid.Extensions
{
    public static class ObjectExtensions
    {
        public static TObject ToNetObject<TObject>(this Java.Lang.Object value)
        {
            if (value == null)
                return default(TObject);

            if (!(value is JavaHolder))
            {
                throw new InvalidOperationException(
                   $"Unable to convert to .NET object. Only Java.Lang.Object created with .{nameof(ToJavaObject)}() can be converted.");
            }

            // The finally disposes the holder even when the cast throws, so a holder can be read
            // back only once.
            try
            {
                return (TObject)((JavaHolder)value).Instance;
            }
            finally
            {
                value.Dispose();
            }
        }

        public static Java.Lang.Object ToJavaObject<TObject>(this TObject value)
        {
            // Only a null reference maps to null; a value-type default such as 0 is still wrapped.
            if (Equals(value, default(TObject)) && !typeof(TObject).IsValueType)
                return null;

            var holder = new JavaHolder(value);
            return holder;
        }
    }
}
