/*
 * Splits program arguments into file paths and named options. Arguments beginning with "/" are
 * options of the form /name:value, and every other argument is kept, in order, as a file path. The
 * parsed result is read-only from outside.
 */
using System;
using System.Collections.Generic;

namespace Obdania
{
    class CommandLine
    {
        private readonly IList<string> files;
        private readonly IDictionary<string, string> options;

        private CommandLine(IList<string> files, IDictionary<string, string> options)
        {
            this.files = files;
            this.options = options;
        }
        
        public ICollection<string> Files
        {
            get { return files; }
        }
            
        /// <summary>
        /// The lookup is case-sensitive against keys that Parse has already lower-cased, so pass
        /// names in lower case.
        /// </summary>
        public bool ContainsOption(string name)
        {
            return options.ContainsKey(name);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an absent name, so check ContainsOption first.
        /// </summary>
        public string GetOption(string name)
        {
            return options[name];
        }

        public static CommandLine Parse( string[] args )
        {
            List<string> files = new List<string>();
            Dictionary<string, string> options = new Dictionary<string, string>();

            foreach ( string arg in args )
            {
                // An option without a colon, such as "/verbose", matches neither branch and is
                // silently dropped.
                if ( arg.StartsWith( "/" ) )
                {
                    // Only the first colon splits the argument. For example, "/Size:10:20" gives
                    // the name "size" and the value "10:20", and "/:x" gives an empty name.
                    int index = arg.IndexOf( ':' );

                    if ( index > -1 )
                    {
                        string optionName = arg.Substring( 1, index - 1 ).ToLower();
                        string value = arg.Substring( index + 1 );

                        // The indexer is used instead of Add, so a repeated option keeps its last
                        // value rather than throwing.
                        options[optionName] = value;
                    }
                }
                else
                {
                    files.Add( arg );
                }
            }

            return new CommandLine( files.AsReadOnly(), options );
        }
    }
}
