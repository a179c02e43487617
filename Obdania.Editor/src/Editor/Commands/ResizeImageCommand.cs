/*
 * Resizes the whole image to a fixed width and height using a chosen resampling algorithm. The
 * target size is set at construction and the command is always executable, so no size check
 * happens here.
 */
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class ResizeImageCommand : UndoableImageCommand
    {
        private readonly int width;
        private readonly int height;
        private readonly ResamplingAlgorithm algorithm;

        public ResizeImageCommand(int width, int height, ResamplingAlgorithm algorithm)
        {
            this.width = width;
            this.height = height;
            this.algorithm = algorithm;
        }

        public override string Name
        {
            get { return "Resize Image"; }
        }

        internal override bool CanExecute(Session session)
        {
            return true;
        }

        internal override void ExecuteInternal(Session session)
        {
            session.Image.Resize(width, height, algorithm);
        }
    }
}
