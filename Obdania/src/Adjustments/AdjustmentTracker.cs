/*
 * Connects one adjustment to a preview target so the adjustment can be tried out before it is
 * applied. The tracker owns the adjustment's parameter object. Callers edit that object through
 * ParameterObject, call UpdatePreview to send a fresh preview command built from it, and finally
 * call Commit to apply it. PreviewVisible decides whether UpdatePreview installs a preview or
 * clears it.
 */
using Obdania.Editor;
using Obdania.Editor.Preview;

namespace Obdania.Adjustments
{
    public sealed class AdjustmentTracker
    {
        private readonly IPreviewCommandTarget previewCommandTarget;
        private readonly IAdjustment adjustment;
        /// <summary>
        /// Created by the adjustment. It is replaced only by ResetParameterObject, so editors
        /// holding the old reference stop affecting the preview after a reset.
        /// </summary>
        private object parameterObject;
        private bool previewVisible;

        public AdjustmentTracker( IPreviewCommandTarget previewCommandTarget, IAdjustment adjustment )
        {
            this.previewCommandTarget = previewCommandTarget;
            this.adjustment = adjustment;
            // The preview starts out visible, but nothing is sent to the target until
            // UpdatePreview runs or PreviewVisible is set.
            this.previewVisible = true;
            ResetParameterObject();
        }

        public string AdjustmentName
        {
            get { return adjustment.Name; }
        }

        public object ParameterObject
        {
            get { return parameterObject; }
        }

        public bool PreviewVisible
        {
            get { return previewVisible; }

            // Toggling the flag pushes the change to the target at once, even when the value is
            // unchanged.
            set
            {
                previewVisible = value;
                UpdatePreview();
            }
        }

        /// <summary>
        /// Does not refresh the preview; call UpdatePreview afterwards if the preview should show
        /// the fresh defaults.
        /// </summary>
        public void ResetParameterObject()
        {
            parameterObject = adjustment.CreateParameterObject();
        }

        public void UpdatePreview()
        {
            if ( previewVisible )
            {
                previewCommandTarget.SetPreviewCommand( adjustment.CreatePreviewCommand( parameterObject ) );
            }
            else
            {
                previewCommandTarget.ClearPreviewCommand();
            }
        }

        /// <summary>
        /// Clears the target regardless of previewVisible and leaves the flag unchanged, so a later
        /// UpdatePreview can bring the preview back.
        /// </summary>
        public void ClearPreview()
        {
            previewCommandTarget.ClearPreviewCommand();
        }

        public void Commit()
        {
            adjustment.Apply( parameterObject );
        }
    }
}
