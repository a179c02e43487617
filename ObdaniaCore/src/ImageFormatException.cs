using System;

namespace Obdania.Core
{
    /// <summary>
    /// Thrown by a codec when the data it reads is not a valid image of its format.
    /// </summary>
    [Serializable]
    public class ImageFormatException : Exception
    {
        public ImageFormatException(string message)
            : base(message)
        {
        }
    }
}
