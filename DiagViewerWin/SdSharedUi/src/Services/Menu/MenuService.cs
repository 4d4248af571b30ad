using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Diag.Ui.Services.Menu
{
    /// <summary>
    /// The program's top menus, which the main window shows.
    /// </summary>
    public class MenuService
    {
        public static MenuService Current { get; } = new MenuService();

        public List<MenuItem> Items { get; } = new List<MenuItem>();

        /// <summary>
        /// The item at a path of Names, e.g. "File\\Open"; null if there is none.
        /// </summary>
        public MenuItem Find(string path)
        {
            MenuItem found = null;
            IEnumerable<MenuItem> items = Items;
            foreach (var name in path.Split('\\'))
            {
                found = items.FirstOrDefault(i => i.Name == name);
                if (found == null)
                {
                    return null;
                }
                items = found.Items.OfType<MenuItem>();
            }
            return found;
        }
    }

    public static class MenuItemExtensions
    {
        public static void AddMenuItems(this MenuItem menu, List<MenuItem> items)
        {
            items.ForEach(item => menu.Items.Add(item));
        }
    }

    public class SdSeparator : MenuItem
    {
        public SdSeparator()
        {
            Template = new ControlTemplate(typeof(MenuItem)) { VisualTree = new System.Windows.FrameworkElementFactory(typeof(Separator)) };
        }
    }
}
