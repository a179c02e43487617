/*
 * Holds one filter or adjustment entry read from a plugin manifest and turns it into a filter
 * definition by reflection. Both public conversions go through CreateFilterDefinition. It checks
 * the required attributes, resolves the class and the optional parameter class in the given
 * assembly, and picks the definition kind from the class's base type. The adjustment path then
 * marks the result as an adjustment and applies an optional shortcut.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using Obdania.Core;
using System.Windows.Forms;
using Obdania.Adjustments;

namespace Obdania.Plugin.Xml
{
    public class XmlFilterDefinition
    {
        [XmlAttribute("name")]
        public string Name
        {
            get;
            set;
        }

        [XmlAttribute("class")]
        public string Class
        {
            get;
            set;
        }

        [XmlAttribute("parameter-class")]
        public string ParameterClass
        {
            get;
            set;
        }

        [XmlAttribute("shortcut-key")]
        public string ShortcutKey
        {
            get;
            set;
        }

        [XmlAttribute("category")]
        public string Category
        {
            get;
            set;
        }

        public IFilterDefinition ToFilterDefinition(Assembly assembly)
        {
            return CreateFilterDefinition(assembly);
        }

        public IFilterDefinition ToAdjustmentDefinition(Assembly assembly)
        {
            var definition = CreateFilterDefinition(assembly);
            definition.IsAdjustment = true;

            // The attribute must match a Shortcut member name exactly, since this Enum.Parse call
            // is case-sensitive, or an ArgumentException is thrown. When it is absent, the
            // definition's shortcut is left unchanged.
            if (ShortcutKey != null)
                definition.Shortcut = (Shortcut)Enum.Parse(typeof(Shortcut), ShortcutKey);
            
            return definition;
        }

        public FilterDefinitionBase CreateFilterDefinition(Assembly assembly)
        {
            if (Name == null)
                throw new XmlManifestException("Missing name in filter definition");

            if (Class == null)
                throw new XmlManifestException("Missing class name in filter definition");

            // GetType returns null rather than throwing for an unknown name, so this check reports
            // a missing class as a manifest error.
            Type type = assembly.GetType(Class);
            if (type == null)
                throw new XmlManifestException("Class not found: " + Class);

            // The parameter class is optional. With no attribute, a null parameterType is passed
            // on to the definition.
            Type parameterType = null;
            if (ParameterClass != null)
            {
                parameterType = assembly.GetType(ParameterClass);
                if (parameterType == null)
                    throw new XmlManifestException("Class not found: " + ParameterClass);
            }

            FilterDefinitionBase definition;
            // Filter is tested first, so a type that is assignable to both Filter and
            // CompositeFilter gets a plain FilterDefinition.
            if (typeof(Filter).IsAssignableFrom(type))
            {
                definition = new FilterDefinition(Name, type, parameterType);
            }
            else if (typeof(CompositeFilter).IsAssignableFrom(type))
            {
                definition = new CompositeFilterDefinition(Name, type, parameterType);
            }
            else
                throw new XmlManifestException(Class + " is not a valid filter");

            // The category is copied even when null, because the attribute is optional.
            definition.Category = Category;

            return definition;
        }
    }
}
