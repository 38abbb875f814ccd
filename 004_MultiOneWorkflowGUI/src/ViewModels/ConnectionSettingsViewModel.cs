/*
 * Lets the user pick a protocol, an interface and a port for hardware communication, then stores
 * that choice. The selections cascade. Setting SelectedProtocol clears both lists, rebuilds the
 * interfaces from that protocol's communication handler settings and selects one. Setting
 * SelectedInterface then rebuilds the ports and selects one. Each selection prefers the value held
 * in WorkflowStorage and otherwise takes the first entry. Saving disconnects the current handler,
 * writes the user settings and WorkflowStorage, then raises RequestClose and ProtocolChanged in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using CommLayerInterface;
using Languages.Resources;
using MultiOneWorkflowGUI.Models;
using MultiOneWorkflowGUI.Resources;
using WorkflowActivities.Storage;
using WpfUtility.Commands;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// View model responsible for the ConnectionSettingsView.
    /// </summary>
    public class ConnectionSettingsViewModel : ViewModel
    {
        /// <summary>
        /// The event triggered to request that the connection settings window is closed.
        /// </summary>
        public static event EventHandler RequestClose;

        /// <summary>
        /// The event that is triggered when the settings cannot be saved to file
        /// </summary>
        public event EventHandler<MessageBoxEventArgs> SaveExceptionHappened;

        /// <summary>
        /// Supplies the initial selections and the communication manager, and receives the saved
        /// choice.
        /// </summary>
        private readonly WorkflowStorage _storage;
        /// <summary>
        /// These collections are cleared and refilled in place, so bound controls keep the same
        /// instances.
        /// </summary>
        private readonly ObservableCollection<Protocol> _protocols = new ObservableCollection<Protocol>();
        private readonly ObservableCollection<ConnectionInterface> _availableInterfaces = new ObservableCollection<ConnectionInterface>();
        private readonly ObservableCollection<Port> _availablePorts = new ObservableCollection<Port>();

        /// <summary>
        /// Replaced each time InitAvailableInterfaces runs, with the settings of the selected
        /// protocol's handler.
        /// </summary>
        private CommunicationSetting _settings;

        private Protocol _selectedProtocol;
        private ConnectionInterface _selectedInterface;
        private Port _selectedPort;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionSettingsViewModel" /> class.
        /// </summary>
        /// <param name="storage">The workflow storage. Required to get and set the communication handler.</param>
        public ConnectionSettingsViewModel(WorkflowStorage storage)
        {
            _storage = storage;

            // The order matters: the first entry, DALI, is the fallback when storage holds neither
            // type.
            _protocols.Add(
                new Protocol(
                    GuiUtility.GetDisplayableProtocolString(CommType.CommTypeDali),
                    CommType.CommTypeDali,
                    WorkflowStrings.ConnectionSettingsViewModel_SelectedPortDali));

            _protocols.Add(
                new Protocol(
                    GuiUtility.GetDisplayableProtocolString(CommType.CommTypeNfcGs1),
                    CommType.CommTypeNfcGs1,
                    WorkflowStrings.ConnectionSettingsViewModel_SelectedPortNfc));

            // Example: if storage holds CommTypeNoCommunication, nothing matches and DALI is
            // chosen. Assigning through the property, not the field, starts the interface and port
            // cascade.
            Protocol storageProtocol = _protocols.FirstOrDefault(i => i.ProtocolCommType == _storage.CommunicationType);
            SelectedProtocol = storageProtocol ?? _protocols.First();
        }

        /// <summary>
        /// Gets the available interfaces.
        /// </summary>
        public ObservableCollection<ConnectionInterface> AvailableInterfaces => _availableInterfaces;

        /// <summary>
        /// Gets the available ports.
        /// </summary>
        public ObservableCollection<Port> AvailablePorts => _availablePorts;

        /// <summary>
        /// Gets the protocols.
        /// </summary>
        public ObservableCollection<Protocol> Protocols => _protocols;

        /// <summary>
        /// Gets or sets the selected protocol.
        /// </summary>
        public Protocol SelectedProtocol
        {
            get => _selectedProtocol;

            set
            {
                // Re-selecting the same protocol keeps the current interface and port instead of
                // rebuilding them.
                if (_selectedProtocol != value)
                {
                    _selectedProtocol = value;
                    InvokePropertyChanged(nameof(SelectedProtocol));

                    // Clearing comes first so stale ports do not survive. SetSelectedInterface
                    // needs the freshly filled list.
                    ClearInterfacesAndPorts();
                    InitAvailableInterfaces();
                    SetSelectedInterface();
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected interface.
        /// </summary>
        public ConnectionInterface SelectedInterface
        {
            get => _selectedInterface;

            set
            {
                // There is no equality check, so every assignment rebuilds the ports. That
                // includes the null assignment in ClearInterfacesAndPorts, which leaves the port
                // list empty.
                _selectedInterface = value;
                InitAvailablePorts();
                SetSelectedPort();
                InvokePropertyChanged(nameof(SelectedInterface));
            }
        }

        /// <summary>
        /// Gets or sets the selected port.
        /// </summary>
        public Port SelectedPort
        {
            get => _selectedPort;

            set
            {
                _selectedPort = value;
                InvokePropertyChanged(nameof(SelectedPort));
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the interface control is visible.
        /// </summary>
        public bool SelectedInterfaceVisible => _availableInterfaces.Any();

        /// <summary>
        /// Gets a value indicating whether or not the port control is visible.
        /// </summary>
        public bool SelectedPortVisible => _availablePorts.Any();

        /// <summary>
        /// Gets the command for updating the available interface, ports and selected interface.
        /// </summary>
        public ICommand RefreshStatusCommand => new RelayCommand(parameter => RefreshStatus());

        /// <summary>
        /// Gets the command for the close command, which closes the window.
        /// </summary>
        public ICommand CloseCommand => new RelayCommand(parameter => InvokeRequestClose());

        /// <summary>
        /// Gets the command for the OK command.
        /// Updates the workflow storage values and resets the communication settings with the chosen interface..
        /// </summary>
        public ICommand OkCommand => new RelayCommand(parameter => SaveConnectionSettings());

        private void SaveConnectionSettings()
        {
            CommType selectedCommType = SelectedProtocol.ProtocolCommType;
            string selectedInterface = string.Empty;
            // An interface or port is saved as empty when its list is empty or nothing is
            // selected.
            if (SelectedInterfaceVisible)
            {
                selectedInterface = SelectedInterface != null ? SelectedInterface.InterfaceName : string.Empty;
            }

            string selectedPort = string.Empty;
            if (SelectedPortVisible)
            {
                selectedPort = SelectedPort != null ? SelectedPort.PortName : string.Empty;
            }

            if (_storage.CommunicationType != CommType.CommTypeNoCommunication)
            {
                _storage.CommunicationManager.GetCommunicationHandler(_storage.CommunicationType).Disconnect();
            }

            WorkflowSettingsManager.Settings.SelectedProtocol = selectedCommType;
            WorkflowSettingsManager.Settings.SelectedInterface = selectedInterface;
            WorkflowSettingsManager.Settings.SelectedPort = selectedPort;

            try
            {
                // The settings file is written only when the preferences loaded without failure.
                // The in-memory settings and the storage below are updated either way.
                if (!_storage.UserPreferencesLoadFailure)
                {
                    WorkflowSettingsManager.Save();
                }
            }
            catch (Exception)
            {
                // A failed save is reported through the event. Storage is still updated and the
                // window still closes.
                InvokeSaveExceptionHappened();
            }

            _storage.SelectedInterface = selectedInterface;
            _storage.SelectedPort = selectedPort;
            _storage.CommunicationType = selectedCommType;

            InvokeRequestClose();
            InvokeProtocolChanged();
        }

        /// <summary>
        /// This event is triggered when the user changes the communication type,
        /// since the labels need to be updated.
        /// </summary>
        public event EventHandler ProtocolChanged;

        /// <summary>
        /// Repeats the protocol-change sequence without needing a change, so the handler's settings
        /// are queried again.
        /// </summary>
        private void RefreshStatus()
        {
            ClearInterfacesAndPorts();
            InitAvailableInterfaces();
            SetSelectedInterface();
        }

        private void ClearInterfacesAndPorts()
        {
            _availableInterfaces.Clear();
            _availablePorts.Clear();

            InvokePropertyChanged(nameof(SelectedInterfaceVisible));
            InvokePropertyChanged(nameof(SelectedPortVisible));
            InvokePropertyChanged(nameof(AvailableInterfaces));
            InvokePropertyChanged(nameof(AvailablePorts));

            // These go through the setters. The interface setter rebuilds the now-empty port list
            // and raises change notices.
            SelectedInterface = null;
            SelectedPort = null;
        }

        private void InitAvailableInterfaces()
        {
            // Walks groups, then values. Each value of type SettingsSelectInterface lists
            // interfaces, and each interface's child items each contribute their own items as
            // ports.
            _settings = _storage.CommunicationManager.GetCommunicationHandler(SelectedProtocol.ProtocolCommType).Settings;

            List<ConnectionInterface> foundInterfaces = new List<ConnectionInterface>();

            foreach (SettingsGroup group in _settings.Groups)
            {
                foreach (ItemValue item in group.Values)
                {
                    if (item.ItemType == SettingsType.SettingsSelectInterface)
                    {
                        foreach (ItemValue interfaceItem in item.Items)
                        {
                            List<Port> ports = new List<Port>();
                            // An interface whose Items is null still appears, with an empty port
                            // list.
                            if (interfaceItem.Items != null)
                            {
                                foreach (ItemValue portsItem in interfaceItem.Items)
                                {
                                    // The id is the index within one ports item. Example: two
                                    // ports items with 3 and 2 entries give ids 0, 1, 2, 0, 1.
                                    for (int portId = 0; portId < portsItem.Items.Length; portId++)
                                    {
                                        ports.Add(new Port(portsItem.Items[portId].Name, portId));
                                    }
                                }
                            }

                            foundInterfaces.Add(new ConnectionInterface(interfaceItem.Name, ports));
                        }
                    }
                }
            }

            if (SelectedProtocol.ProtocolCommType == CommType.CommTypeDali)
            {
                // For DALI, only interfaces named exactly as the DALI interface string are kept.
                // If none match, the list is empty and the interface control is hidden.
                FilterDaliInterfaces(foundInterfaces);
            }

            _availableInterfaces.Clear();
            foreach (ConnectionInterface foundInterface in foundInterfaces)
            {
                _availableInterfaces.Add(foundInterface);
            }

            InvokePropertyChanged(nameof(AvailableInterfaces));
            InvokePropertyChanged(nameof(SelectedInterfaceVisible));
        }

        private void FilterDaliInterfaces(List<ConnectionInterface> interfaces)
        {
            interfaces.RemoveAll(x => x.InterfaceName != NonLocalizableStrings.ConnectionSettingsViewModel_DaliInterfaceString);
        }

        private void SetSelectedInterface()
        {
            // Matching is by name against storage. SingleOrDefault throws if two interfaces share
            // the stored name.
            ConnectionInterface foundItem = _availableInterfaces.SingleOrDefault(x => x.InterfaceName == _storage.SelectedInterface);
            // Example: a stored name missing from the list selects the first interface. An empty
            // list selects null.
            SelectedInterface = foundItem ?? _availableInterfaces.FirstOrDefault();
        }

        private void InitAvailablePorts()
        {
            _availablePorts.Clear();

            // A null interface leaves the port list empty, which hides the port control.
            if (_selectedInterface != null)
            {
                foreach (Port port in _selectedInterface.Ports)
                {
                    _availablePorts.Add(port);
                }
            }

            InvokePropertyChanged(nameof(AvailablePorts));
            InvokePropertyChanged(nameof(SelectedPortVisible));
        }

        private void SetSelectedPort()
        {
            // As with interfaces, two ports with the stored name make SingleOrDefault throw. An
            // empty list yields null.
            Port foundItem = _availablePorts.SingleOrDefault(x => x.PortName == _storage.SelectedPort);
            SelectedPort = foundItem ?? _availablePorts.FirstOrDefault();
        }

        private void InvokeRequestClose()
        {
            // RequestClose is static, so subscribers registered through any instance receive it,
            // with this instance as sender.
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        private void InvokeProtocolChanged()
        {
            ProtocolChanged?.Invoke(this, new EventArgs());
        }

        private void InvokeSaveExceptionHappened()
        {
            // The null callback and the single OK button mean the dialog's result is not acted on.
            SaveExceptionHappened?.Invoke(this, new MessageBoxEventArgs(
                WorkflowStrings.ConnectionSettingsViewModel_Error,
                WorkflowStrings.
                ConnectionSettingsViewModel_Error_SavingConnectionSettings,
                null,
                MessageBoxButtons.OK));
        }
    }
}
