/*
 * Builds the Adjust and Filter menus from the filter definitions in a plugin repository, in
 * repository order. Each item carries its definition in Tag so one shared click handler can tell
 * which filter was picked. Filters that implement IFilterUI can set a shortcut and choose a
 * destination: the Adjust menu, or a named category submenu under Filter. All other filters go
 * directly under Filter.
 */
using System.Windows.Forms;

using Obdania.Plugin;

namespace Obdania
{
    public sealed class FilterMenuFactory
    {
        private readonly PluginRepository pluginRepository;

        public FilterMenuFactory(PluginRepository pluginRepository)
        {
            this.pluginRepository = pluginRepository;
        }

        public MenuItem[] CreateMenu(System.EventHandler eventHandler)
        {
            var adjustMenu = new MenuItem( "&Adjust" );
            var filterMenu = new MenuItem( "Fil&ter" );

            foreach ( IFilterDefinition filterDefinition in pluginRepository.FilterDefinitions )
            {
                // A trailing "..." marks filters that open a parameter dialog.
                string name = filterDefinition.HasParameters ? filterDefinition.Name + "..." : filterDefinition.Name;
                var menuItem = new MenuItem( name, eventHandler );
                menuItem.Tag = filterDefinition;

                IFilterUI filterUI = filterDefinition as IFilterUI;
                // Without IFilterUI there is no shortcut, and the item lands directly in the
                // Filter menu.
                MenuItem parent = filterMenu;

                if ( filterUI != null )
                {
                    menuItem.Shortcut = filterUI.Shortcut;
                    // IsAdjustment wins over Category, so an adjustment with a category still goes
                    // to the Adjust menu.
                    if ( filterUI.IsAdjustment )
                    {
                        parent = adjustMenu;
                    }
                    else if ( filterUI.Category != null )
                    {
                        parent = GetCategoryMenu( filterMenu, filterUI.Category );
                    }
                }

                parent.MenuItems.Add( menuItem );
            }

            // Both menus are always returned, even when empty.
            return new MenuItem[] { adjustMenu, filterMenu };
        }

        /// <summary>
        /// Creates the submenu the first time a category is seen and reuses it afterwards, so each
        /// category appears once. The submenu sits where its first filter occurred, among the
        /// uncategorized items.
        /// </summary>
        private MenuItem GetCategoryMenu( MenuItem filterMenu, string category )
        {
            MenuItem result = filterMenu.MenuItems[category];
            if ( result == null )
            {
                result = new MenuItem( category );
                // The string indexer above searches by Name, so setting it is what lets later
                // lookups find this submenu.
                result.Name = category;
                filterMenu.MenuItems.Add( result );
            }

            return result;
        }
    }
}
