/*
 * Declares a named filter whose parameter object, made by CreateParameterObject, is then passed to
 * Apply or to CreatePreviewCommand.
 */
using System;

namespace Obdania
{
    public interface IFilterDefinition
    {
        String Name { get; }
        bool HasParameters { get; }
        object CreateParameterObject();
        void Apply(Editor.Services.FilterService filterService, object parameterObject);
        Editor.LayerPreviewCommand CreatePreviewCommand(object parameterObject);
    }
}
