namespace NetworkLayout
{
    /// <summary>
    /// One driver on the bus, as the program addresses it.
    /// </summary>
    public class NetworkNode
    {
        public byte ShortAddress { get; set; }
    }
}
