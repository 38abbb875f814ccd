namespace CommLayerInterface
{
    /// <summary>
    /// The protocol the program talks to the drivers with. OnlyHex is the run that only prepares
    /// the system and talks to no driver.
    /// </summary>
    public enum CommType
    {
        CommTypeNoCommunication,
        CommTypeDali,
        CommTypeNfcGs1,
        OnlyHex
    }
}
