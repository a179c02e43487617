/*
 * Binds menu items and toolbar items to commands that act on one editor model, and clicking an
 * item runs its command. Menu items get their text and enabled state refreshed when their parent
 * menu pops up, and context-menu items are also hidden while disabled. Toolbar items are enabled
 * or disabled on every application idle event. Dispose only detaches the idle handler; click and
 * popup handlers stay on the controls.
 */
using System;
using System.Collections.Generic;
using Obdania.Commands;
using System.Windows.Forms;

namespace Obdania.Winforms
{
    public sealed class CommandBindingCollection : IDisposable
    {
        private readonly ImageEditorModel model;

        /// <summary>
        /// Each parent menu is recorded once, so its Popup handler is attached a single time
        /// however many of its items are bound.
        /// </summary>
        private readonly ISet<Menu> menus;
        private readonly IDictionary<MenuItem, ICommand> menuBindings;
        private readonly IDictionary<ToolStripItem, ICommand> toolbarBindings;

        public CommandBindingCollection(ImageEditorModel model)
        {
            this.model = model;

            menus = new HashSet<Menu>();
            menuBindings = new Dictionary<MenuItem, ICommand>();
            toolbarBindings = new Dictionary<ToolStripItem, ICommand>();

            Application.Idle += OnApplicationIdle;
        }

        public void Dispose()
        {
            Application.Idle -= OnApplicationIdle;
        }

        public void Add(MenuItem item, ICommand command)
        {
            // Dictionary.Add throws if the item is already bound, so each item carries only one
            // command.
            menuBindings.Add(item, command);

            // Until the first popup, the text comes from the command with no model.
            item.Text = command.GetDisplayName(null);
            item.Click += OnMenuItemClick;

            var menu = item.Parent;

            if (!menus.Contains(menu))
            {
                menus.Add(menu);

                // Only MenuItem and ContextMenu parents get a popup refresh; other Menu kinds are
                // recorded but never refreshed here.
                if (menu is MenuItem)
                {
                    ((MenuItem)menu).Popup += OnMenuPopup;
                }
                else if (menu is ContextMenu)
                {
                    ((ContextMenu)menu).Popup += OnMenuPopup;
                }
            }
        }

        public void Add(ToolStripItem item, ICommand command)
        {
            toolbarBindings.Add(item, command);

            item.Text = command.GetDisplayName(null);
            item.Click += OnToolStripItemClick;
        }

        public void Add(MenuItem item1, ToolStripItem item2, ICommand command)
        {
            Add(item1, command);
            Add(item2, command);
        }

        /// <summary>
        /// Mono only: a shortcut key clicks its item without first raising the menu's Popup, as
        /// .NET does, so the menu holding the item is refreshed here before the key is handled.
        /// </summary>
        public void RefreshShortcut(Keys keyData)
        {
            // Casting Shortcut to Keys lets modifier combinations compare directly with keyData.
            foreach (MenuItem item in menuBindings.Keys)
                if ((Keys)item.Shortcut == keyData)
                    OnMenuPopup(item.Parent, EventArgs.Empty);
        }

        private void OnMenuItemClick(object sender, EventArgs e)
        {
            // The command is looked up by sender, so this handler serves only items added here.
            menuBindings[sender as MenuItem].Execute(model);
        }

        private void OnToolStripItemClick(object sender, EventArgs e)
        {
            toolbarBindings[sender as ToolStripItem].Execute(model);
        }

        private void OnMenuPopup(object sender, EventArgs e)
        {
            var menu = (Menu)sender;
            bool isContextMenu = menu is ContextMenu;

            // Items in the menu that have no binding are left as they are.
            foreach (MenuItem item in menu.MenuItems)
            {
                ICommand command;

                if (menuBindings.TryGetValue(item, out command))
                {
                    item.Text = command.GetDisplayName(model);
                    item.Enabled = command.CanExecute(model);

                    if (isContextMenu)
                    {
                        // Context menus hide commands that cannot run rather than graying them
                        // out.
                        item.Visible = item.Enabled;
                    }
                }
            }
        }

        private void OnApplicationIdle(object sender, EventArgs e)
        {
            // This runs on every idle event, so toolbar state follows the model without explicit
            // notifications.
            foreach (var pair in toolbarBindings)
            {
                pair.Key.Enabled = pair.Value.CanExecute(model);
            }
        }
    }
}
