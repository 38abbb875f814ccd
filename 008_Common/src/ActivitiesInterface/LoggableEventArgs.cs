/*
 * Carries a logged event's message, time and level, set once through the constructor and read-only
 * afterwards; Informational is the only level defined.
 */
using System;

namespace ActivitiesInterface
{
    public class LoggableEventArgs : EventArgs
    {
        public enum Levels
        {
            Informational
        }

        public LoggableEventArgs(string message, DateTime time, Levels level)
        {
            Message = message;
            Time = time;
            Level = level;
        }

        public string Message { get; private set; }

        public DateTime Time { get; private set; }

        public Levels Level { get; private set; }
    }
}
