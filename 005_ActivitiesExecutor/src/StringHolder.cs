/// <summary>
/// Wraps one mutable string, readable and writable through Value.
/// </summary>
internal class StringHolder
{
    private string _value;

    public StringHolder(string value)
    {
        _value = value;
    }

    public string Value
    {
        get { return _value; }
        set { _value = value; }
    }
}
