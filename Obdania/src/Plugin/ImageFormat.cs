/*
 * Names an image format and the file extensions that belong to it.
 */
using System;
using System.Linq;

namespace Obdania.Plugin
{
    public class ImageFormat
    {
        private readonly string name;
        private readonly string[] fileExtensions;

        public ImageFormat( string name, string[] fileExtensions )
        {
            this.name = name;
            // The array is copied in and copied out again by GetFileExtensions, so callers cannot
            // change the stored list.
            this.fileExtensions = (string[]) fileExtensions.Clone();
        }

        public string Name
        {
            get { return name; }
        }

        public string[] GetFileExtensions()
        {
            return (string[])fileExtensions.Clone();
        }

        public bool IsValidFileExtension( string fileExtension )
        {
            // Exact, case-sensitive match against the stored extensions; the caller must pass the
            // same form in which they were given.
            return fileExtensions.Contains( fileExtension );
        }
    }
}
