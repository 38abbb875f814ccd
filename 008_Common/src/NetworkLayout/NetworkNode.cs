namespace NetworkLayout
{
    /// <summary>
    /// One driver on the bus, as the program addresses it.
    /// </summary>
    public class NetworkNode
    {
        /// <summary>
        /// The short address of a driver that has none.
        /// </summary>
        public const byte NoShortAddress = 255;

        public byte ShortAddress { get; set; }
    }
}
