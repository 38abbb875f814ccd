using System;

// The values behind these lookups are not in the repository. They are declared with the called
// signatures only, and throw naming the id.

internal static class ResourceStrings
{
    public static string LookupString(int id) => throw new NotSupportedException(string.Format("Resource string {0} is not available.", id));
}

internal static class ConfigFlags
{
    public static int GetValue(int id) => throw new NotSupportedException(string.Format("Configuration flag {0} is not available.", id));
}
