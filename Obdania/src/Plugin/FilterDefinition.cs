/*
 * Describes plugin filters by type and creates them through reflection. A definition holds the
 * filter's Type and an optional parameter Type. When a parameter Type is present, it builds a
 * default parameter object for the UI and passes that object to the filter's constructor. The two
 * concrete definitions differ in the filter base type they accept, the service call used to apply
 * the filter and the preview command they build. Every Apply and every preview creates a new
 * filter instance.
 */
using System;
using System.Windows.Forms;

using Obdania.Core;
using Obdania.Editor;
using Obdania.Editor.Services;
using FilterService = Obdania.Editor.Services.FilterService;

namespace Obdania.Plugin
{
    public abstract class FilterDefinitionBase : IFilterDefinition, IFilterUI
    {
        private readonly string name;
        private readonly Type filterType;
        private readonly Type parameterType;

        public abstract bool AppliesTo(Layer layer);

        public abstract void Apply(FilterService filterService, object parameterObject);

        public abstract LayerPreviewCommand CreatePreviewCommand(object parameterObject);

        protected FilterDefinitionBase(string name, Type filterType, Type parameterType, string category)
        {
            // Doubling "&" keeps Windows Forms from treating it as a mnemonic, so a name like
            // "R&D" shows literally in menus. Name returns this escaped form.
            this.name = name.Replace("&", "&&");
            this.filterType = filterType;
            this.parameterType = parameterType;
            this.Category = category;
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsAdjustment { get; set; }

        public Shortcut Shortcut { get; set; }

        public string Category { get; set; }

        /// <summary>
        /// A null parameterType means the filter takes no parameters; the menu then omits the "..."
        /// and CreateInstance uses the parameterless constructor.
        /// </summary>
        public bool HasParameters
        {
            get { return parameterType != null; }
        }

        public object CreateParameterObject()
        {
            if ( !HasParameters )
            {
                throw new NotSupportedException();
            }

            // Requires a public parameterless constructor on the parameter type.
            return Activator.CreateInstance( parameterType );
        }

        /// <summary>
        /// With parameters, the filter type needs a constructor taking the parameter object;
        /// without them, the argument is ignored and a parameterless constructor is needed.
        /// </summary>
        protected object CreateInstance( object parameterObject )
        {
            if ( HasParameters )
            {
                return Activator.CreateInstance( filterType, parameterObject );
            }
            else
            {
                return Activator.CreateInstance( filterType );
            }
        }
    }

    public class FilterDefinition : FilterDefinitionBase
    {
        public FilterDefinition( string name, Type filterType, Type parameterType ) : this( name, filterType, parameterType, category: null )
        {
        }

        public FilterDefinition( string name, Type filterType, Type parameterType, string category ) : base( name, filterType, parameterType, category )
        {
            // Rejects types that are not Filters at construction, so the casts in Apply and
            // CreatePreviewCommand can rely on the type.
            if ( !typeof( Filter ).IsAssignableFrom( filterType ) )
            {
                throw new ArgumentException( filterType.FullName + " is not a valid Filter" );
            }
        }

        public override void Apply( FilterService filterService, object parameterObject )
        {
            filterService.ApplyFilter( (Filter)base.CreateInstance( parameterObject ), this.Name );
        }

        public override LayerPreviewCommand CreatePreviewCommand( object parameterObject )
        {
            return new FilterPreviewCommand( (Filter)base.CreateInstance( parameterObject ) );
        }

        /// <summary>
        /// Plain filters apply to any layer.
        /// </summary>
        public override bool AppliesTo(Layer layer)
        {
            return true;
        }
    }

    public class CompositeFilterDefinition : FilterDefinitionBase
    {
        public CompositeFilterDefinition( string name, Type filterType, Type parameterType ) : this( name, filterType, parameterType, category: null )
        {
        }

        public CompositeFilterDefinition( string name, Type filterType, Type parameterType, string category ) : base( name, filterType, parameterType, category )
        {
            // Ensures the casts to CompositeFilter below succeed.
            if ( !typeof( CompositeFilter ).IsAssignableFrom( filterType ) )
            {
                throw new ArgumentException( filterType.FullName + " is not a valid CompositeFilter" );
            }
        }

        public override void Apply( FilterService filterService, object parameterObject )
        {
            filterService.ApplyCompositeFilter( (CompositeFilter)CreateInstance( parameterObject ), this.Name );
        }

        public override LayerPreviewCommand CreatePreviewCommand(object parameterObject)
        {
            return new CompositeFilterPreviewCommand( (CompositeFilter) CreateInstance( parameterObject ) );
        }

        /// <summary>
        /// Composite filters apply only to composite layers.
        /// </summary>
        public override bool AppliesTo(Layer layer)
        {
            return layer is CompositeLayer;
        }
    }
}
