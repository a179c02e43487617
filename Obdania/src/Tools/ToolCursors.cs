/*
 * Loads the three tool cursors once, by name, from resources embedded alongside this type.
 */
using System.Windows.Forms;

namespace Obdania.Tools
{
    static class ToolCursors
    {
        public static readonly Cursor Grab = new Cursor(typeof(ToolCursors), "openhand.cur");
        public static readonly Cursor Grabbing = new Cursor(typeof(ToolCursors), "closedhand.cur");
        public static readonly Cursor Cross = new Cursor(typeof(ToolCursors), "cross.cur");
    }
}
