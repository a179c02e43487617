/*
 * Base for shapes that mark their pixels in a given accessor.
 */
namespace Obdania.Core
{
	abstract class SelectionShape
	{
		internal abstract void Fill(Accessor acc, byte selectedValue);
	}
}
