/*
 * Plain data holder for a menu entry: its id, name and icons.
 */
namespace Fenrinia.Core
{
    public class MenuItem
    {
        public int MenuItemId { get; set; }
        public int MaterialIcon { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }

    }
}
