/*
 * Puts text on the system clipboard through WPF's Clipboard class.
 */
using System.Windows;

namespace Diag.Ui.Lib
{
    public static class SdClipboard
    {
        public static void SetText(string text)
        {
            Clipboard.SetText(text);
        }
    }
}
