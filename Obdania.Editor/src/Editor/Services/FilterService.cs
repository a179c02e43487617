/*
 * Builds filter commands against the session's active layer and effective selection, then hands
 * them to the editor to run.
 */
using Obdania.Core;
using Obdania.Editor.Commands;

namespace Obdania.Editor.Services
{
    public sealed class FilterService : EditorServiceBase
    {
        private readonly Session session;
        private readonly ImageEditor editor;

        public FilterService(Session session, ImageEditor editor)
        {
            this.session = session;
            this.editor = editor;
        }

        public void ApplyFilter(Filter filter, string name)
        {
            // The layer and selection are read now, when the command is built, not when the queued
            // task runs.
            Command command = new FilterCommand(name, filter, session.ActiveLayer, session.EffectiveSelection);
            editor.Execute(command);
        }

        public void ApplyCompositeFilter(CompositeFilter filter, string name)
        {
            // The composite variant targets the active composite layer instead.
            Command command = new CompositeFilterCommand(name, filter, session.ActiveCompositeLayer, session.EffectiveSelection);
            editor.Execute(command);
        }
    }
}
