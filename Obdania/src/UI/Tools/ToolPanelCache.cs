/*
 * Keeps one panel per control type, created on first request and then reused. Dispose disposes
 * every cached panel and empties the cache.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obdania.UI.Tools {
	public sealed class ToolPanelCache : IDisposable {

		private readonly IDictionary<Type, UserControl> cache = new Dictionary<Type, UserControl>();

		public T GetPanel<T>() where T: UserControl, new() {
			Type key = typeof(T);
			if (cache.ContainsKey(key))
				return (T)cache[key];
			T panel = new T();
			cache[key] = panel;
			return panel;
		}

		public void Dispose() {
			foreach (UserControl panel in cache.Values)
				panel.Dispose();
			cache.Clear();
		}

	}
}
