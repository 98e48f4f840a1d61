/*
 * Three popup background choices: none, with blur, or with a dark backdrop.
 */
namespace GarnoNo.Popup
{
    public enum PopupBackgroundType
    {
        None,
        WithBlur,
        WithDarkBG
    }
}
