namespace CommLayerInterface
{
    /// <summary>
    /// The protocol the program talks to the drivers with.
    /// </summary>
    public enum CommType
    {
        CommTypeDali,
        CommTypeNfcGs1
    }
}
