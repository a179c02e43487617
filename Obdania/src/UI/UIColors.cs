/*
 * Holds the fixed colors shared by the ribbon, buttons, title, panels, window and status bar, so
 * controls such as the colors panel draw from one palette.
 */
namespace Obdania.UI {
	using System.Drawing;

	public static class UIColors {
		public static readonly Color RibbonBackground = Color.White;

		public static readonly Color RibbonBorder = Color.Gray;

		public static readonly Color ButtonPressedBackground = Color.FromArgb(163, 189, 227);

		public static readonly Color ButtonHoverBackground = Color.FromArgb(213, 225, 242);

		public static readonly Color ButtonCheckedBackground = Color.FromArgb(194, 213, 242);

		public static readonly Color AppButtonForeground = Color.White;

		public static readonly Color AppButtonBackground = Color.FromArgb(43, 87, 154);

		public static readonly Color TitleForeground = Color.White;

		public static readonly Color TitleBackground = Color.Gray;

		/// <summary>
		/// Static fields initialize in textual order, so TitleBackground must stay declared above;
		/// otherwise PanelBorder would read the default Color value.
		/// </summary>
		public static readonly Color PanelBorder = TitleBackground;

		public static readonly Color PanelBackground = Color.White;

		public static readonly Color WindowBackground = SystemColors.MenuBar;

		public static readonly Color StatusBackground = SystemColors.MenuBar;
	}
}
