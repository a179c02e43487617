using System.Drawing;

namespace Obdania.Properties
{
    /// <summary>
    /// Images embedded beside this class (see Obdania.csproj); each read gives a new Bitmap.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap SwapFields
        {
            get { return new Bitmap(typeof(Resources), "SwapFields.png"); }
        }

        internal static Bitmap Grid
        {
            get { return new Bitmap(typeof(Resources), "Grid.png"); }
        }

        internal static Bitmap CropTool
        {
            get { return new Bitmap(typeof(Resources), "CropTool.png"); }
        }
    }
}
