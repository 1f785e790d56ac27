namespace ToolHelper
{
    public static class Strxfrm
    {
        /// <summary>
        /// Gives text read from a fixed-length PLC string without its '\0' padding; null stays null.
        /// </summary>
        public static string Strx(string str)
        {
            return str?.TrimEnd('\0');
        }
    }
}
