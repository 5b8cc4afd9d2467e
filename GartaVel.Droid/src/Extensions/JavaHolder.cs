/*
 * Wraps any .NET object in a Java.Lang.Object so it can pass through Java-typed slots.
 */
namespace GartaVel.Droid.Extensions
{
    public class JavaHolder : Java.Lang.Object
    {
        public readonly object Instance;

        public JavaHolder(object instance)
        {
            Instance = instance;
        }
    }
}
