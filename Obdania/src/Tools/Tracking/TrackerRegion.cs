/*
 * Defines shared region objects that a tracker uses for four jobs: hit-testing a point, choosing a
 * cursor, placing a handle and moving the rectangle by a drag delta.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Obdania.Tools.Tracking {
	internal abstract class TrackerRegion {

		public static readonly TrackerRegion Inside = new TrackerRegionInside();
		public static readonly TrackerRegion Outside = new TrackerRegionOutside();
		public static readonly TrackerRegion NW = new TrackerRegionNW();
		public static readonly TrackerRegion N = new TrackerRegionN();
		public static readonly TrackerRegion NE = new TrackerRegionNE();
		public static readonly TrackerRegion W = new TrackerRegionW();
		public static readonly TrackerRegion E = new TrackerRegionE();
		public static readonly TrackerRegion SW = new TrackerRegionSW();
		public static readonly TrackerRegion S = new TrackerRegionS();
		public static readonly TrackerRegion SE = new TrackerRegionSE();

		/// <summary>
		/// Order matters here. FindRegion returns the first region whose Contains is true, so an
		/// earlier entry wins where regions overlap. OnDraw also paints the handles in this order.
		/// </summary>
		public static readonly List<TrackerRegion> AllRegions = new List<TrackerRegion>() { Inside, Outside, NW, N, NE, W, E, SW, S, SE };

		internal const int HANDLE_LEN = 8;

		public abstract Cursor Cursor { get; }

		public abstract bool Contains(Rectangle rect, Point pt);
		
		public abstract Rectangle GetTrackingRectangle(Rectangle rect);
		
		public abstract Rectangle Adjust(Rectangle rect, Point delta);
	}
}
