using System;

// Stand-ins for the hidden lookups. The code reads some of its strings and numbers from these classes
// by numeric id, and their values are not in the repository. Each class has only the signature its
// callers use, and throws NotSupportedException naming the id: nothing is decoded and no value is
// put in place.
namespace PrinterModule
{
    internal static class ValueTable
    {
        internal static int kw(int id)
        {
            throw new NotSupportedException("ValueTable number " + id + " is hidden");
        }
    }

    internal static class PrinterConfig
    {
        internal static int GetNumber(int id)
        {
            throw new NotSupportedException("PrinterConfig number " + id + " is hidden");
        }
    }

    internal static class ResourceStringDecoder
    {
        internal static string GetString(int id)
        {
            throw new NotSupportedException("ResourceStringDecoder string " + id + " is hidden");
        }
    }
}
