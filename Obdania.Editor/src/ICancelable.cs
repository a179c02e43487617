/*
 * Something whose running work can be told to stop.
 */
namespace Obdania
{
	public interface ICancelable
	{
		void Cancel();
	}
}
