/*
 * Contract for objects that raise a ContentChanged event for listeners.
 */
namespace Obdania.Core
{
    public interface INotifyContentChanged
    {
        event ContentChangedEventHandler ContentChanged;
    }
}
