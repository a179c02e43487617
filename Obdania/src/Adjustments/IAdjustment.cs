using System;

namespace Obdania.Adjustments
{
    /// <summary>
    /// Defines the type of a filter.
    /// </summary>
    public interface IAdjustment
    {
        /// <summary>
        /// Each adjustment creates its own parameter object, and that same object is passed to
        /// Apply and to preview creation.
        /// </summary>
        String Name { get; }
        object CreateParameterObject();
        void Apply(object parameterObject);
        Editor.LayerPreviewCommand CreatePreviewCommand(object parameterObject);
        bool RequiresZoomCorrection { get; }
    }
}
