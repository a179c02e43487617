/*
 * An operation that can try to merge another operation into itself.
 */
namespace Obdania.Editor
{
	internal interface ICombinableOperation
	{
		bool Combine(ICombinableOperation op);
	}
}
