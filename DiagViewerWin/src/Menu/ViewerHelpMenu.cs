/*
 * Builds one Help menu holding DecryptMenu, ThirdPartyMenu and AboutMenu items, in that order. It
 * returns the menu as a one-element list, matching the shape ViewerFileMenu returns.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Diag.Ui;
using Diag.Ui.Pages;
using Diag.Ui.Services.Menu;

namespace Diag.Viewer.Win.Menu
{
    public static class ViewerHelpMenu
    {
        public const string Name = "Help";
        public static List<MenuItem> Create()
        {
            var helpMenu = new MenuItem {Name = Name.TrimAllWhitespace(), Header = Name};
            helpMenu.AddMenuItems(new List<MenuItem>
            {
                new DecryptMenu(),
                new ThirdPartyMenu(),
                new AboutMenu()
            });
            return new List<MenuItem>{helpMenu};
        }
    }
}
