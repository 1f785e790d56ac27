/*
 * Names five message formats: ASCII, UTF8, Hex, File and JSON.
 */
namespace ToolHelper
{
    public enum MessageType
    {
        ASCII,
        UTF8,
        Hex,
        File,
        JSON
    }
}
