using System.Collections;
using System.Globalization;
using System.Resources;
using Languages.Resources;

namespace Languages
{
    public static class Languages
    {
        private static readonly ResourceManager ErrorNumbers =
            new ResourceManager("Languages.Resources.ErrorNumbers", typeof(Languages).Assembly);

        /// <summary>
        /// Puts the error number of a message in front of it. The number belongs to the key the
        /// message is stored under; a message without one is returned as it is.
        /// </summary>
        public static string PrefixWithErrorNumber(this string message)
        {
            var messages = WorkflowStrings.ResourceManager.GetResourceSet(WorkflowStrings.Culture ?? CultureInfo.CurrentUICulture, true, true);
            foreach (DictionaryEntry entry in messages)
            {
                var number = message == entry.Value as string ? ErrorNumbers.GetString((string)entry.Key) : null;
                if (number != null)
                {
                    return string.Format(CultureInfo.InvariantCulture, "E{0}: {1}", number, message);
                }
            }
            return message;
        }
    }
}
