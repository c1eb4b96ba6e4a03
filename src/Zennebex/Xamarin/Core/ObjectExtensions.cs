/*
 * Casts any object to T; a mismatched type throws InvalidCastException.
 */
namespace Zennebex.Xamarin.Core
{
    public static class ObjectExtensions
    {
        public static T CastAs<T>(this object obj) => (T)obj;
    }
}
