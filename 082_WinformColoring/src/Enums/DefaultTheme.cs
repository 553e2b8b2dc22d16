/*
 * Enum of theme choices: Light, Dark, or the Unknow value.
 */
namespace WinformColoring.Enums
{
    public enum DefaultTheme
    {
        Unknow,
        Light,
        Dark
    };
}
