namespace Obdania.Core
{
    /// <summary>
    /// Identifies a channel.
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// Alpha and Mask follow the three color channels.
        /// </summary>
        Red,
        Green,
        Blue,
        Alpha,
        Mask
    }
}
