/*
 * A clipboard that receives a composite layer as its new contents.
 */
using Obdania.Core;

namespace Obdania.Editor
{
	public interface IClipboard
	{
		void SetContents(CompositeLayer layer);
	}
}
