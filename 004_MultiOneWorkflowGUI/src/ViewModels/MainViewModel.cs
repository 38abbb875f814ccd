/*
 * Drives the main window from the shared workflow storage. When storage reports a new step, it
 * swaps the displayed page and raises change notices for the menu-enable flags. When the
 * communication manager or its type changes, it moves its connection-status subscription to the
 * active handler and rebuilds the status icon, tooltip and protocol text. Menu commands open modal
 * dialogs owned by the main window, and text from a barcode scanner is gathered into one scan per
 * carriage return. Storage subscriptions are made in the constructor and removed by UnhookEvents,
 * which runs on shutdown and when the preferences dialog asks for a restart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using CommLayerInterface;
using Languages.Resources;
using MultiOneWorkflowGUI.Commands;
using MultiOneWorkflowGUI.Models;
using MultiOneWorkflowGUI.Services;
using MultiOneWorkflowGUI.Services.Views;
using MultiOneWorkflowGUI.Views;
using Utility;
using Utility.EventArgs;
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using WpfUtility.Commands;
using EventArgs = System.EventArgs;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Path = System.IO.Path;
using Process = System.Diagnostics.Process;
using Properties = MultiOneWorkflowGUI.Properties;
using String = System.String;

namespace MultiOneWorkflowGUI.ViewModels
{
  internal class MainViewModel : ViewModel
  {
    #region Events

    /// <summary>
    /// Raised with a true result on entering the Welcome step, so the listener can update its
    /// barcode subscription for the startup page.
    /// </summary>
    public event EventHandler<ResultEventArgs> UpdateBarCodeModeSubscription;
    /// <summary>
    /// Raised after the preferences dialog closes with a restart confirmed; storage and
    /// communication subscriptions are dropped right after it is raised.
    /// </summary>
    public event EventHandler RestartRequired;
    /// <summary>
    /// Carries the title and text for a message box when a help document can't be found or can't be
    /// opened.
    /// </summary>
    public event EventHandler<MessageBoxEventArgs> FileExceptionHappened;

    #endregion

    #region Fields

    private readonly IFileSystemService _fileSystemService;
    private readonly MainPageViewFactory _viewsFactory;
    private string _scanResult = string.Empty;
    /// <summary>
    /// Last step handled by StorageChangedEventHandler; storage events that leave the step equal to
    /// this value are ignored.
    /// </summary>
    private Step _currentStep;
    private UserControl _currentPage;
    /// <summary>
    /// Communication type whose handler currently has OnConnectionStatusChanged attached, kept so
    /// that the same handler can be detached later.
    /// </summary>
    private CommType _currentCommType;

    #endregion

    #region Constructor

    /// <summary>
    /// Subscribes to storage changes at once; these subscriptions last until UnhookEvents removes
    /// them.
    /// </summary>
    internal MainViewModel(WorkflowStorage storage, IFileSystemService fileSystemService, MainPageViewFactory viewsFactory) : base(storage)
    {
      _fileSystemService = fileSystemService;
      _viewsFactory = viewsFactory;

      Storage.StorageChangedEvent += StorageChangedEventHandler;
      Storage.CommunicationManagerChangedEvent += OnCommunicationManagerChangedEvent;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Read from the saved settings on each get, so it reflects StartMaximized at the moment the
    /// window asks.
    /// </summary>
    public WindowState DesiredWindowState
    {
      get
      {
        if (WorkflowSettingsManager.Settings.StartMaximized)
        {
          return WindowState.Maximized;
        }
        
        return WindowState.Normal;
      }
    }

    public UserControl CurrentPage
    {
      get
      {
        return _currentPage;
      }
      // Null values are ignored, which keeps the previous page and raises no change notice.
      private set
      {
        if (value != null)
        {
          _currentPage = value;
          InvokePropertyChanged("CurrentPage");
        }
      }
    }

    /// <summary>
    /// The menu flags below are computed from the current step on each read;
    /// StorageChangedEventHandler raises their change notices whenever the step changes.
    /// </summary>
    public Boolean OpenFileMenuEnabled
    {
      get
      {
        return Step.Welcome == Storage.CurrentStep || Storage.CurrentStep == Step.WriteApplicationProgram;
      }
    }

    public Boolean ConnectionSettingsMenuEnabled
    {
      get
      {
        var step = new List<Step> { Step.Welcome, Step.DiscoverDevices, Step.PrepareSystem, Step.IdentifyDevice, Step.Identify };

        return step.Contains(Storage.CurrentStep);
      }
    }

    public Boolean PreferencesMenuEnabled
    {
      get
      {
        var step = new List<Step> { Step.Welcome, Step.DiscoverDevices, Step.PrepareSystem, Step.IdentifyDevice, Step.Readsettings, Step.TechnicalRead };

        return step.Contains(Storage.CurrentStep);
      }
    }

    public String ConnectionStatusToolTip { get; private set; }

    public String SelectedProtocol { get; private set; }

    public BitmapSource ConnectionIcon { get; private set; }

    /// <summary>
    /// Disabled only during DiscoverDevices, Identify and IdentifyDevice.
    /// </summary>
    public Boolean AboutMenuEnabled
    {
      get
      {
        return Storage.CurrentStep != Step.DiscoverDevices &&
        Storage.CurrentStep != Step.Identify &&
        Storage.CurrentStep != Step.IdentifyDevice;
      }
    }

    public Boolean UserSoftwareKeyEnabled
    {
      get
      {
        return AssemblyInfo.GetUserSoftwareKey();
      }
    }


    /// <summary>
    /// Each command getter returns a new RelayCommand that wraps the matching private method.
    /// </summary>
    public ICommand ShowUserManualCommand
    {
      get
      {
        return new RelayCommand(parameter =>
        {
          ShowUserManual();
        });
      }
    }

    public ICommand ShowEULACommand
    {
      get
      {
        return new RelayCommand(parameter =>
        {
          ShowEULA();
        });
      }
    }

    public ICommand ShowGettingStartedCommand
    {
      get
      {
        return new RelayCommand(parameter =>
        {
          ShowGettingStarted();
        });
      }
    }

    public ICommand ShowOpenFileCommand
    {
      get
      {
        return new RelayCommand(parameter =>
        {
          ShowOpenFileWindow();
        });
      }
    }

    public ICommand ShowAboutCommand
    {
      get
      {
        return new RelayCommand(parameter =>
        {
          ShowAbout();
        });
      }
    }

    public ICommand ShowThirdPartyComponentsCommand
    {
      get
      {
        return new RelayCommand(parameter =>
        {
          ShowThirdPartyComponents();
        });
      }
    }

    public ICommand ShowActivationCommand
    {
      get
      {
        return new RelayCommand(parameter =>
        {
          ShowActivation();
        });
      }
    }

    public ICommand ExitCommand
    {
      get
      {
        return new RelayCommand(parameter =>
          {
            Shutdown();
          });
      }
    }

    public ICommand ShowConnectionSettingsCommand
    {
      get
      {
        return new RelayCommand(parameter =>
        {
          ShowConnectionSettings();
        });
      }
    }

    public ICommand ShowPreferencesCommand
    {
      get
      {
        return new RelayCommand(parameter =>
        {
          ShowPreferences();
        });
      }
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// The application shutdown is requested first, then the storage and communication
    /// subscriptions are removed.
    /// </summary>
    internal void Shutdown()
    {
      Application.Current.Shutdown();

      UnhookEvents();
    }

    /// <summary>
    /// Attaches BarcodeScanningServiceOnBarcodeScanned to BarCodeScanned, the event that
    /// ProcessBarCodeScannerTextInput raises once a scan ends.
    /// </summary>
    internal void SubscribeBarCode()
    {
      BarCodeScanned += BarcodeScanningServiceOnBarcodeScanned;
    }

    internal bool IsBarCodeFeatureSelectionMode()
    {
      return Storage.FeatureFileSelectionMode == FeatureFileSelectionMode.BarcodeReading;
    }

    /// <summary>
    /// Builds a scan from text pieces: each piece other than a lone carriage return is appended to
    /// _scanResult and false is returned, while a piece equal to "\r" raises BarCodeScanned with
    /// the gathered text, clears it and returns true. For example, the inputs "4", "2", "\r" return
    /// false, false, true and raise the event with "42".
    /// </summary>
    internal Boolean ProcessBarCodeScannerTextInput(string text)
    {
      switch (text)
      {
        case "\r":
          // With no subscriber, the gathered text is still discarded below.
          if (BarCodeScanned != null)
          {
            BarCodeScanned(null, new BarcodeScannedEventArgs(_scanResult));
          }

          _scanResult = string.Empty;
          return true;

        default:
          _scanResult += text;
          break;
      }

      return false;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Detaches every handler this class attached; the connection-status handler is detached only
    /// when the recorded communication type is not CommTypeNoCommunication.
    /// </summary>
    private void UnhookEvents()
    {
      if (Storage.CommunicationManager != null)
      {
        Storage.CommunicationManager.CommunicationTypeChanged -= CommunicationManagerOnCommunicationTypeChanged;
        if (_currentCommType != CommType.CommTypeNoCommunication)
        {
          Storage.CommunicationManager.GetCommunicationHandler(_currentCommType).ConnectionStatusChanged -= OnConnectionStatusChanged;
        }
      }
      Storage.StorageChangedEvent -= StorageChangedEventHandler;
      Storage.CommunicationManagerChangedEvent -= OnCommunicationManagerChangedEvent;
    }

    /// <summary>
    /// Opens a file through Utility.Process.StartProcess and turns two failures into
    /// FileExceptionHappened messages: FileNotFoundException for a missing document, and
    /// Win32Exception for a file that no program could open. Other exceptions propagate to the
    /// caller.
    /// </summary>
    private void ShowDocument(String path)
    {
      try
      {
        Utility.Process.StartProcess(path);
      }
      catch (System.IO.FileNotFoundException)
      {
        InvokeFileExceptionHappened(new MessageBoxEventArgs(WorkflowStrings.MainViewModel_DocumentMissing, WorkflowStrings.MainViewModel_DocumentNotFound));
      }
      catch (System.ComponentModel.Win32Exception)
      {
        InvokeFileExceptionHappened(new MessageBoxEventArgs(WorkflowStrings.MainViewModel_UnableToOpenDocument, WorkflowStrings.MainViewModel_UnableToOpenDocumentNoPDFReader));
      }
    }
    /// <summary>
    /// The user manual, EULA and getting-started paths are each built from the folder of the
    /// running assembly combined with a resource file name.
    /// </summary>
    private void ShowUserManual()
    {
      String path = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

      path = Path.Combine(path, Properties.Resources.manualFile);

      ShowDocument(path);
    }

    private void ShowEULA()
    {
      String path = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

      path = Path.Combine(path, Properties.Resources.EULA);

      ShowDocument(path);
    }

    private void ShowGettingStarted()
    {
      String path = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

      path = Path.Combine(path, Properties.Resources.gettingStartedFile);

      ShowDocument(path);
    }

    /// <summary>
    /// Opens connection settings modally; a protocol change re-applies the protocol selection to
    /// storage through ProtocolSelectionService.
    /// </summary>
    private void ShowConnectionSettings()
    {
      var viewModel = new ConnectionSettingsViewModel(Storage);
      var view = new ConnectionSettingsView();

      viewModel.SaveExceptionHappened += view.ShowMessageBox;
      viewModel.ProtocolChanged += (s, e) => new ProtocolSelectionService().SetSelectedProtocol(Storage);

      // The close event is the type's own, so this view's handler is removed once it has closed.
      EventHandler closeView = (s, e) =>
      {
        view.Close();
      };
      ConnectionSettingsViewModel.RequestClose += closeView;

      view.Owner = Application.Current.MainWindow;
      view.DataContext = viewModel;

      // ShowDialog blocks until the view closes, so the handler is removed only once the dialog is
      // done.
      view.ShowDialog();
      ConnectionSettingsViewModel.RequestClose -= closeView;
    }

    /// <summary>
    /// Each new communication manager gets the type-change handler, and the status display is
    /// refreshed on the creator dispatcher.
    /// </summary>
    private void OnCommunicationManagerChangedEvent(object sender, EventArgs eventArgs)
    {
      if (Storage.CommunicationManager != null)
      {
        Storage.CommunicationManager.CommunicationTypeChanged += CommunicationManagerOnCommunicationTypeChanged;
        CreatorDispatcher.Invoke(UpdateConnectionStatus);
      }
    }

    /// <summary>
    /// Moves the connection-status subscription from the handler of the previously recorded type to
    /// the handler of the manager's current type, then refreshes the display.
    /// </summary>
    private void CommunicationManagerOnCommunicationTypeChanged(object sender, EventArgs eventArgs)
    {
      if (_currentCommType != CommType.CommTypeNoCommunication)
      {
        Storage.CommunicationManager.GetCommunicationHandler(_currentCommType).ConnectionStatusChanged -= OnConnectionStatusChanged;
      }
      _currentCommType = Storage.CommunicationManager.CurrentCommType;
      Storage.CommunicationManager.GetCommunicationHandler(_currentCommType).ConnectionStatusChanged += OnConnectionStatusChanged;
      CreatorDispatcher.Invoke(UpdateConnectionStatus);
    }

    /// <summary>
    /// The refresh goes through CreatorDispatcher because it sets bound properties and builds a WPF
    /// bitmap.
    /// </summary>
    private void OnConnectionStatusChanged(object sender, ConnectionEventArgs connectionEventArgs)
    {
      CreatorDispatcher.Invoke(UpdateConnectionStatus);
    }

    /// <summary>
    /// The About view is told there is no valid key when the current handler returns a null or
    /// empty application unique id.
    /// </summary>
    private void ShowAbout()
    {
      ICommHandler commHandler = Storage.CommunicationManager.GetCommunicationHandler(Storage.CommunicationManager.CurrentCommType);
      Boolean noValidKey = String.IsNullOrEmpty(commHandler.GetApplicationUniqueId());
      var view = new AboutView(noValidKey);

      var viewModel = new AboutViewModel(new Models.ApplicationInformation(), commHandler);
      view.DataContext = viewModel;

      view.Owner = Application.Current.MainWindow;

      view.ShowDialog();
    }
    
    /// <summary>
    /// After the modal dialog closes, a restart is requested only if the preferences view model
    /// reports one, that is, a tab needs a restart and OK was confirmed.
    /// </summary>
    private void ShowPreferences()
    {
      var view = new PreferencesView();
      
      var viewModel = new PreferencesViewModel(Storage);
      viewModel.SaveExceptionHappened += view.ShowMessageBox;
      viewModel.RequestRestart += view.ShowMessageBox;
      viewModel.RequestClose += (sender, args) =>
        {
          view.Close();
        };

      view.DataContext = viewModel;
      view.Owner = Application.Current.MainWindow;

      view.ShowDialog();

      if (viewModel.RestartRequired)
      {
        InvokeRestartRequired();
      }
    }

    private void ShowThirdPartyComponents()
    {
      var view = new ThirdPartyComponentsView();

      view.Owner = Application.Current.MainWindow;
      view.ShowDialog();
    }

    private void ShowActivation()
    {
      var view = new ActivationView();
      var viewModel = new ActivationViewModel(false);

      viewModel.RequireDeactivateWindow += view.ShowMessageBox; 

      view.DataContext = viewModel;
      view.Owner = Application.Current.MainWindow;

      view.ShowDialog();
    }

    /// <summary>
    /// Frees the GDI bitmap handle that Bitmap.GetHbitmap allocates.
    /// </summary>
    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);

    /// <summary>
    /// Returns without changes when there is no manager or no communication type, leaving the last
    /// icon and tooltip in place. Otherwise Connected and Identified show the OK icon, and every
    /// other status shows the error icon.
    /// </summary>
    private void UpdateConnectionStatus()
    {
      if (Storage.CommunicationManager == null ||
        Storage.CommunicationType == CommType.CommTypeNoCommunication)
      {
        return;
      }

      ConnectionStatus connectionStatus = Storage.CommunicationManager.GetCommunicationHandler(Storage.CommunicationType).GetConnectionStatus();
      String connectedPort = connectionStatus.ConnectedPort;
      String connectedInterface = connectionStatus.ConnectedInterface;

      String protocol = GuiUtility.GetDisplayableProtocolString(Storage.CommunicationType);

      BitmapSource connectionIcon;
      String connectionToolTip;
      IntPtr hBitmap;
      switch (connectionStatus.InterfaceConnectionStatus)
      {
        case InterfaceConnectionStatus.Connected:
        case InterfaceConnectionStatus.Identified:

          hBitmap = Properties.Resources.connectionOk.GetHbitmap();
          connectionIcon = Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
          IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

          connectionToolTip = WorkflowStrings.MainViewModel_Connected;
          break;
        default:
          hBitmap = Properties.Resources.connectionError.GetHbitmap();
          connectionIcon = Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
          IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

          connectionToolTip = WorkflowStrings.MainViewModel_NotConnected;
          break;
      }
      // The bitmap source holds its own copy, so the GDI bitmap is deleted at once.
      DeleteObject(hBitmap);

      // The interface follows a colon and the port goes in parentheses, each only when non-empty;
      // with interface "I" and port "P" the tooltip is the status text plus ": I (P)", and with
      // only "I" it ends in ": I".
      connectionToolTip = connectionToolTip + (!String.IsNullOrEmpty(connectedInterface) ? ": " + connectedInterface : String.Empty) +
        (!String.IsNullOrEmpty(connectedPort) ? " (" + connectedPort + ")" : String.Empty);

      SelectedProtocol = protocol;
      ConnectionIcon = connectionIcon;
      ConnectionStatusToolTip = connectionToolTip;

      InvokePropertyChanged("SelectedProtocol");
      InvokePropertyChanged("ConnectionIcon");
      InvokePropertyChanged("ConnectionStatusToolTip");
    }

    private void ShowOpenFileWindow()
    {
      new ShowOpenFileWindowCommand().Execute(Storage, _fileSystemService);
    }

    /// <summary>
    /// Only a change of step does anything, and the new step picks the page. Each page is created
    /// on CreatorDispatcher because WPF controls belong to the thread that creates them.
    /// </summary>
    private void StorageChangedEventHandler(object sender, EventArgs e)
    {
      if (Storage.CurrentStep == _currentStep)
      {
        return;
      }

      _currentStep = Storage.CurrentStep;

      switch (_currentStep)
      {
        case Step.Welcome:
          CreatorDispatcher.Invoke(() =>
          {
            CurrentPage = _viewsFactory.GetStartupPage(_fileSystemService);
          });

          if (UpdateBarCodeModeSubscription != null)
          {
            UpdateBarCodeModeSubscription(this, new ResultEventArgs(true, null));
          }

          break;
        // These steps switch to the prepare-system view only on a first run or after a canceled
        // batch; otherwise the current page stays.
        case Step.WriteLogicalId:
        case Step.DiscoverDevices:
        case Step.ConfigureDevice:
          if (Storage.FirstTimeOrBatchCanceled)
          {
            CreatorDispatcher.Invoke(() =>
            {
              CurrentPage = _viewsFactory.GetPrepareSystemView();
            });
          }
          break;
        case Step.PrepareSystem:
        case Step.ScanDaliDevices:
          CreatorDispatcher.Invoke(() =>
          {
            CurrentPage = _viewsFactory.GetPrepareSystemView();
          });
          break;
        // Every other step shows the wizard page.
        default:
          CreatorDispatcher.Invoke(() =>
          {
            CurrentPage = _viewsFactory.GetWizardPage();
          });
          break;
      }

      // Sent for every step change, including those that keep the page, since each flag depends
      // only on the current step.
      InvokePropertyChanged("OpenFileMenuEnabled");
      InvokePropertyChanged("ConnectionSettingsMenuEnabled");
      InvokePropertyChanged("PreferencesMenuEnabled");
      InvokePropertyChanged("AboutMenuEnabled");
    }


    /// <summary>
    /// Raises RestartRequired and then detaches all storage and communication handlers, so this
    /// instance no longer reacts to storage events.
    /// </summary>
    private void InvokeRestartRequired()
    {
      if (RestartRequired != null)
      {
        RestartRequired(this, new EventArgs());
      }

      UnhookEvents();
    }

    private void InvokeFileExceptionHappened(MessageBoxEventArgs e)
    {
      if (FileExceptionHappened != null)
      {
        FileExceptionHappened(this, e);
      }
    }

  #endregion
  }
}
