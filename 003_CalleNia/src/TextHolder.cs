/*
 * Holds one string, set in the constructor and read or replaced through Text.
 */
using System.Security;
using System.Security.Permissions;

internal class TextHolder
{
    private string text;

    public string Text
    {
        get => text;
        set => text = value;
    }

    public TextHolder(string text)
    {
        this.text = text;
    }
}
