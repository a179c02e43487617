/*
 * Whether the shared task queue is running long work.
 */
namespace Obdania.Threading
{
	public enum TaskQueueStatus
	{
		Idle,
		Busy
	}
}
