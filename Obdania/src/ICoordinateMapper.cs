/*
 * Declares conversion of points between screen and view coordinates, in both directions.
 */
namespace Obdania
{
    public interface ICoordinateMapper
    {
        System.Drawing.Point ScreenToView(System.Drawing.Point pt);
        System.Drawing.Point ViewToScreen(System.Drawing.Point pt);
    }
}
