/*
 * Delegate signature for content change events, taking sender and ContentChangedEventArgs.
 */
namespace Obdania.Core
{
    public delegate void ContentChangedEventHandler(object sender, ContentChangedEventArgs e);
}
