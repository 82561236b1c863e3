/*
 * Version strings held as compile-time constants; Current is spliced into the generated API guide
 * text.
 */
namespace BCJusticeFramework.Core
{
    public static class BCJFVersion
    {
        public const string Current = "0.1.0";
        public const string Assembly = "0.1.0.0";
    }
}
