using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using ActivitiesExecutor;
using CommLayer;
using MultiOneWorkflowGUI.Models;
using MultiOneWorkflowGUI.Services;
using MultiOneWorkflowGUI.Services.Views;
using MultiOneWorkflowGUI.ViewModels;
using MultiOneWorkflowGUI.Views;
using PrivilegesWrapper;
using StateMachineHandler;
using Stubs;
using WorkflowActivities.Storage;
using GuiStateMachineFactory = StateMachineHandler.WorkflowGuiStateMachineFactories.WorkflowStateMachineFactory;

namespace MultiOneWorkflowGUI
{
    /// <summary>
    /// The start of the GUI: the licence first, then the settings, the storage filled from them,
    /// the communication manager on the interfaces, the main window with its view model, and the
    /// workflow the GUI dispatcher picks, run again each time it ends until the program exits.
    /// </summary>
    public partial class App : Application
    {
        private readonly string _errorLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WorkflowError.log");
        private WorkflowStorage _storage;
        private SimulatedDevices _devices;
        private string _devicesFile;
        private WorkflowExecutor _executor;
        private CommLayerInterface.CommType _runCommunicationType;

        private void OnStartup(object sender, StartupEventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException += (s, args) => Dispatcher.Invoke(() => ShowError(args.ExceptionObject as Exception));
            if (!LicenceAllowsWorkflow())
            {
                new ActivationView { DataContext = new ActivationViewModel(true) }.ShowDialog();
                if (!LicenceAllowsWorkflow())
                {
                    Shutdown();
                    return;
                }
            }

            _storage = new WorkflowStorage();
            try
            {
                WorkflowSettingsManager.Load();
            }
            catch (InvalidOperationException)
            {
                _storage.UserPreferencesLoadFailure = true;
            }

            var settings = WorkflowSettingsManager.Settings;
            try
            {
                settings.ApplyTo(_storage);
            }
            catch (Exception exception) when (exception is WorkflowDataHandler.WorkflowFileParserException || exception is ArgumentException)
            {
                _storage.WorkflowConfiguration.ErrorMessage = exception.Message;
            }

            var fileSystemService = new FileSystemService();
            var viewFactory = new MainPageViewFactory(_storage, new WizardPageViewFactory(_storage));
            var mainViewModel = new MainViewModel(_storage, fileSystemService, viewFactory);

            // Set after the main view model exists, which shows the connection from then on.
            _devicesFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings.SimulatedDevicesFile);
            _devices = File.Exists(_devicesFile) ? SimulatedDevices.Load(_devicesFile) : new SimulatedDevices();
            _storage.CommunicationManager = new CommunicationManager(_devices.DaliInterface, _devices.NfcReader);
            _storage.CommunicationManager.CommunicationTypeChanged += OnCommunicationTypeChanged;
            var mainView = new MainView { DataContext = mainViewModel, MainViewModel = mainViewModel };
            mainView.WindowState = mainViewModel.DesiredWindowState;
            mainViewModel.FileExceptionHappened += mainView.ShowMessageBox;
            mainViewModel.RestartRequired += (s, args) =>
            {
                Process.Start(System.Reflection.Assembly.GetEntryAssembly().Location);
                mainViewModel.Shutdown();
            };
            mainView.SubscribeEvents();
            MainWindow = mainView;
            mainView.Show();

            RunWorkflow(ExecutionDone.None);
        }

        /// <summary>
        /// Whether the licence lets the person write with the workflow feature.
        /// </summary>
        private static bool LicenceAllowsWorkflow() =>
            new PrivilegesAdapter().OperationAllowedOnFeature(Feature.Workflow, FeatureOperation.Write);

        /// <summary>
        /// Runs the workflow the GUI dispatcher picks for the storage and the way the last run
        /// ended, waiting for the person's input; when it ends other than by the program's exit,
        /// it runs again.
        /// </summary>
        private void RunWorkflow(ExecutionDone lastRun)
        {
            _runCommunicationType = _storage.CommunicationType;
            var factory = new GuiStateMachineFactory(_storage.CommunicationType, lastRun, _storage.ConfigurationMode);
            var stateMachine = factory.GetStateMachine(_storage, true, _storage.WorkflowConfiguration.IgnoreWarnings);
            factory.ModifyStateMachine(stateMachine, _storage, true);
            _executor = new WorkflowExecutor(stateMachine);
            _executor.Done += (s, args) =>
            {
                if (args.ExecutionDoneReason != ExecutionDone.ShutdownByClient)
                {
                    Dispatcher.BeginInvoke(new Action(() => RunWorkflow(args.ExecutionDoneReason)));
                }
            };
            _executor.Start();
        }

        /// <summary>
        /// A protocol chosen in the connection settings, and put in use, restarts the workflow
        /// for it.
        /// </summary>
        private void OnCommunicationTypeChanged(object sender, EventArgs e)
        {
            if (_storage.CommunicationType != _runCommunicationType)
            {
                _executor?.Restart();
            }
        }

        /// <summary>
        /// The run ends with the program, so its end shows no failure to wait on.
        /// </summary>
        private void OnExit(object sender, ExitEventArgs e)
        {
            if (_storage != null)
            {
                _storage.LastExitCode = ExitCode.Success;
            }

            _executor?.Shutdown();
            _devices?.Save(_devicesFile);
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            ShowError(e.Exception);
        }

        /// <summary>
        /// Writes the error to the log next to the program and shows it; the program then ends.
        /// </summary>
        private void ShowError(Exception exception)
        {
            File.WriteAllText(_errorLog, exception?.ToString());
            var view = new ErrorDialogView { DataContext = new ErrorDialogViewModel(_errorLog) };
            ErrorDialogViewModel.RequestClose += (s, args) => view.Close();
            view.ShowDialog();
            Shutdown();
        }
    }
}
