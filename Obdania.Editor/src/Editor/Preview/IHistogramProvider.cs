/*
 * Supplies a histogram and raises an event when it changes.
 */
using System;
using Obdania.Core;

namespace Obdania.Editor.Preview
{
	public interface IHistogramProvider
	{
		Histogram Histogram { get; }

		event EventHandler HistogramChanged;
	}
}
