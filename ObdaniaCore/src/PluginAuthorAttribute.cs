namespace Obdania.Core
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginAuthorAttribute : Attribute
    {
        /// <summary>
        /// Names the author of a plug-in class; the name is stored as given.
        /// </summary>
        public PluginAuthorAttribute(string author)
        {
            this.author = author;
        }

        public string Author
        {
            get { return this.author; }
        }

        private readonly string author;
    }
}
