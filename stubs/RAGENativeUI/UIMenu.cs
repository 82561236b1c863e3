// Replacement for the menu library (namespaces RAGENativeUI and RAGENativeUI.Elements), which no
// package registry here serves. Only the members the plug-in calls, written from those calls:
// ProcessMenus reads Up, Down, Return and Back for every visible menu and prints a visible menu
// whenever what it shows changes. Like the game's menus it shows ten items at a time.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Rage;
using RAGENativeUI.Elements;

namespace RAGENativeUI
{
    /// <summary>
    /// Shows menus as printed text: each frame every visible menu reads one key, Back before Down,
    /// Up and Return, where Return toggles a checkbox item and swaps to a bound menu before
    /// OnItemSelect fires; then each menu prints its title, up to ten items keeping the selection
    /// in view and the selected item's description, only when that text has changed.
    /// </summary>
    public delegate void ItemSelectEvent(UIMenu sender, UIMenuItem selectedItem, int index);

    public class MenuPool
    {
        private readonly List<UIMenu> _menus = new List<UIMenu>();

        public void Add(UIMenu menu) { _menus.Add(menu); }

        public void ProcessMenus()
        {
            // Taken before any input, so a menu opened by this frame's key does not read it too.
            foreach (UIMenu menu in _menus.Where(m => m.Visible).ToList()) menu.ProcessInput();
            foreach (UIMenu menu in _menus) menu.Draw();
        }
    }

    public class UIMenu
    {
        private const int ItemsOnScreen = 10;
        private readonly string _title;
        private readonly string _subtitle;
        private readonly Dictionary<UIMenuItem, UIMenu> _children = new Dictionary<UIMenuItem, UIMenu>();
        private UIMenu _parent;
        private int _selected;
        private string _shown;

        public UIMenu(string title, string subtitle)
        {
            _title = title;
            _subtitle = subtitle;
            MenuItems = new List<UIMenuItem>();
        }

        public List<UIMenuItem> MenuItems { get; private set; }
        public bool Visible { get; set; }
        public event ItemSelectEvent OnItemSelect;

        public void AddItem(UIMenuItem item) { MenuItems.Add(item); }

        public void BindMenuToItem(UIMenu menuToBind, UIMenuItem itemToBindTo)
        {
            _children[itemToBindTo] = menuToBind;
            menuToBind._parent = this;
        }

        internal void ProcessInput()
        {
            int count = MenuItems.Count;
            if (Game.IsKeyDown(Keys.Back))
            {
                Visible = false;
                if (_parent != null) _parent.Visible = true;
            }
            else if (count == 0) return;
            else if (Game.IsKeyDown(Keys.Down)) _selected = (_selected + 1) % count;
            else if (Game.IsKeyDown(Keys.Up)) _selected = (_selected - 1 + count) % count;
            else if (Game.IsKeyDown(Keys.Return))
            {
                UIMenuItem item = MenuItems[_selected];
                UIMenuCheckboxItem checkbox = item as UIMenuCheckboxItem;
                if (checkbox != null) checkbox.Checked = !checkbox.Checked;
                UIMenu child;
                if (_children.TryGetValue(item, out child))
                {
                    Visible = false;
                    child.Visible = true;
                }
                if (OnItemSelect != null) OnItemSelect(this, item, _selected);
            }
        }

        internal void Draw()
        {
            if (!Visible) { _shown = null; return; }
            StringBuilder text = new StringBuilder("[menu] " + _title + " | " + _subtitle);
            int count = MenuItems.Count;
            if (count > ItemsOnScreen) text.Append(" (" + (_selected + 1) + "/" + count + ")");
            int first = System.Math.Max(0, _selected - (ItemsOnScreen - 1));
            for (int i = first; i < count && i < first + ItemsOnScreen; i++)
            {
                UIMenuItem item = MenuItems[i];
                UIMenuCheckboxItem checkbox = item as UIMenuCheckboxItem;
                text.Append("\n  " + (i == _selected ? "> " : "  ") + (checkbox != null ? (checkbox.Checked ? "[x] " : "[ ] ") : "") + item.Text);
            }
            if (count > 0) text.Append("\n  -- " + MenuItems[_selected].Description);
            if (text.ToString() == _shown) return;
            _shown = text.ToString();
            Game.Print(_shown);
        }
    }
}

namespace RAGENativeUI.Elements
{
    public class UIMenuItem
    {
        public UIMenuItem(string text, string description)
        {
            Text = text;
            Description = description;
        }

        public string Text { get; set; }
        public string Description { get; set; }
    }

    public class UIMenuCheckboxItem : UIMenuItem
    {
        public UIMenuCheckboxItem(string text, bool check, string description) : base(text, description)
        {
            Checked = check;
        }

        public bool Checked { get; set; }
    }
}
