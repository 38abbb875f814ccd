using System;

namespace ActivitiesInterface
{
    /// <summary>
    /// Raised with an activity's Done; the purpose's type picks the transition that follows.
    /// </summary>
    public class StateEventArgs : EventArgs
    {
        public StateEventArgs(IMessagePurpose purpose)
        {
            Purpose = purpose;
        }

        public IMessagePurpose Purpose { get; private set; }
    }

    public interface IMessagePurpose
    {
    }

    public class SuccessPurpose : IMessagePurpose
    {
    }

    public class BatchSuccessPurpose : IMessagePurpose
    {
    }

    public class FailurePurpose : IMessagePurpose
    {
    }

    public class CancelPurpose : IMessagePurpose
    {
    }

    public class SkipPurpose : IMessagePurpose
    {
    }

    public class RetryPurpose : IMessagePurpose
    {
    }
}
