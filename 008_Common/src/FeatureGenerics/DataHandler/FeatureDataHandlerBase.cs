using System;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// Moves one feature's values between its view model and a device, through the feature
    /// script the host hands in. Values read from the device go into TempModel, so the model the
    /// user edits stays as it is.
    /// </summary>
    public abstract class FeatureDataHandlerBase
    {
        protected FeatureDataHandlerBase(FeatureViewModel viewModel, IFeatures featureSet)
        {
            Model = viewModel;
            TempModel = (FeatureViewModel)viewModel?.Clone();
            FeatureId = featureSet.FeatureId;
        }

        public event EventHandler<ErrorMessageEventArgs> ErrorMessage;

        public FeatureViewModel Model { get; private set; }

        public FeatureViewModel TempModel { get; private set; }

        public string FeatureId { get; private set; }

        public FeatureScript Script { get; set; }

        public NetworkNode ReadNode { get; set; }

        public NetworkNode WriteNode { get; set; }

        public virtual void ReadConfiguration()
        {
        }

        public virtual void WriteConfiguration()
        {
        }

        public virtual void HandleFeatureDataReceived(string featureName)
        {
        }

        /// <summary>
        /// Reads the device back and tells whether it holds the model's values.
        /// </summary>
        public bool VerifyConfiguration()
        {
            ReadConfiguration();
            return Model.EqualsViewModelFromDevice(TempModel, false, true);
        }

        /// <summary>
        /// Lets the function queue the feature's device operations, then runs them; once a read
        /// has run, the read values are handed to HandleFeatureDataReceived.
        /// </summary>
        protected void ExecuteReadWriteFunction(Action readWriteFunction, string featureName)
        {
            readWriteFunction();
            if (Script.RunQueuedActions(featureName))
            {
                HandleFeatureDataReceived(featureName);
            }
        }

        protected void InvokeErrorMessage(string message, string description)
        {
            ErrorMessage?.Invoke(this, new ErrorMessageEventArgs(message, description));
        }
    }

    public class ErrorMessageEventArgs : EventArgs
    {
        public ErrorMessageEventArgs(string message, string description)
        {
            Message = message;
            Description = description;
        }

        public string Message { get; private set; }

        public string Description { get; private set; }
    }
}
