using System;

namespace ActivitiesInterface
{
    /// <summary>
    /// One step of a workflow. The executor runs it on its own thread and moves on when it raises
    /// Done.
    /// </summary>
    public interface IActivity
    {
        string Name { get; }

        event EventHandler<StateEventArgs> Done;

        event EventHandler<LoggableEventArgs> LoggableEvent;

        void Run();

        void Terminate();
    }
}
