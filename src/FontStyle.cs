/*
 * Defines a font style enumeration that has a single value, Text.
 */
namespace Jukebox
{
    public enum FontStyle
    {
        /// <summary>
        /// Text is the first member, so its underlying value is zero.
        /// </summary>
        Text
    }
}
