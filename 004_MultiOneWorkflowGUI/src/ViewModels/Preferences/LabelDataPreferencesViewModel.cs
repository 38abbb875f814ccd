/*
 * Backs the label data tab of the preferences: it copies the saved label settings into its own
 * fields, lets the view edit them, and writes them to the settings and the workflow storage when
 * StorePreferences runs. Each layout setter goes through SetLayout, which applies the change and
 * then announces LabelPreview, so the view redraws the preview of an example device. The printer
 * list is read from the installed printers on opening and on each refresh command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommLayerInterface;
using FeatureGenerics.ViewModel;
using MultiOneWorkflowGUI.Models;
using PrinterModule;
using Utility;
using WorkflowActivities.Storage;
using WpfUtility.Commands;

namespace MultiOneWorkflowGUI.ViewModels.Preferences
{
    /// <summary>
    /// The label data tab: printing labels directly on a printer, the label's layout with a
    /// preview, and exporting each device's label data to a folder.
    /// </summary>
    internal class LabelDataPreferencesViewModel : PreferencesTabItemGenericViewModel
    {
        /// <summary>
        /// Serves both as the example device's unique id and as the id passed to Draw, so the
        /// preview shows one id throughout.
        /// </summary>
        private const string PREVIEW_UNIQUE_ID = "0123456789";

        /// <summary>
        /// Built field by field from the saved layout, so edits change only this object until
        /// StorePreferences hands this same instance to both the settings and the storage.
        /// </summary>
        private readonly LabelLayout _layout;
        private List<string> _labelPrinters;

        public LabelDataPreferencesViewModel(WorkflowStorage storage) : base(storage)
        {
            var settings = WorkflowSettingsManager.Settings;
            var layout = settings.LabelLayout;
            _layout = new LabelLayout
            {
                HeightMillimetres = layout.HeightMillimetres, WidthMillimetres = layout.WidthMillimetres, FontSize = layout.FontSize,
                Feature1Enabled = layout.Feature1Enabled, Feature1 = layout.Feature1, Feature2Enabled = layout.Feature2Enabled, Feature2 = layout.Feature2,
                CustomField1Enabled = layout.CustomField1Enabled, CustomField2Enabled = layout.CustomField2Enabled, DateEnabled = layout.DateEnabled,
                DeviceUniqueIdEnabled = layout.DeviceUniqueIdEnabled, VersionEnabled = layout.VersionEnabled, QrCodeEnabled = layout.QrCodeEnabled
            };
            DirectPrinting = settings.DirectPrinting;
            SelectedLabelPrinter = settings.LabelPrinter;
            LabelDataEnabled = settings.LabelDataEnabled;
            LabelDataLocation = settings.LabelDataLocation;
            // Starts from the storage's flag, not from the settings; StorePreferences can only
            // turn the stored flags on.
            LabelPrintingSpecificData = Storage.DataLoggingSpecificData;
            // Mirrors the layout's unique id flag at start; on storing it is OR-ed into that flag,
            // so clearing this box alone does not turn the id off.
            LabelPrintingIncludeUniqueIdOfDevice = layout.DeviceUniqueIdEnabled;
            RefreshPrinters();
        }

        public bool DirectPrinting { get; set; }

        public List<string> LabelPrinters => _labelPrinters;

        public string SelectedLabelPrinter { get; set; }

        /// <summary>
        /// A new command is made on each read; it can always run.
        /// </summary>
        public ICommand RefreshPrintersCommand => new RelayCommand(parameter => RefreshPrinters());

        public string LabelHeight
        {
            get => _layout.HeightMillimetres.ToString(CultureInfo.InvariantCulture);
            // Parsed with the invariant culture, so "25.4" sets 25.4 mm; text that is not a number
            // throws inside SetLayout before the preview notice, and the old height stays.
            set => SetLayout(() => _layout.HeightMillimetres = double.Parse(value, CultureInfo.InvariantCulture));
        }

        public string LabelWidth
        {
            get => _layout.WidthMillimetres.ToString(CultureInfo.InvariantCulture);
            // Parsed and failing like LabelHeight.
            set => SetLayout(() => _layout.WidthMillimetres = double.Parse(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The settings of the DALI 209 feature a label may show.
        /// </summary>
        public List<string> FeatureItems => typeof(FeatureSet.Dali209Features).GetProperties()
            .Where(property => property.Name != nameof(FeatureSet.Dali209.FeatureId) && property.Name != nameof(FeatureSet.Dali209.ShortName) && property.Name != nameof(FeatureSet.Dali209.Values))
            .Select(property => property.Name).ToList();

        public bool Feature1Enabled { get => _layout.Feature1Enabled; set => SetLayout(() => _layout.Feature1Enabled = value); }

        public string Feature1 { get => _layout.Feature1; set => SetLayout(() => _layout.Feature1 = value ?? string.Empty); }

        public bool Feature2Enabled { get => _layout.Feature2Enabled; set => SetLayout(() => _layout.Feature2Enabled = value); }

        public string Feature2 { get => _layout.Feature2; set => SetLayout(() => _layout.Feature2 = value ?? string.Empty); }

        public bool CustomField1Enabled { get => _layout.CustomField1Enabled; set => SetLayout(() => _layout.CustomField1Enabled = value); }

        public bool CustomField2Enabled { get => _layout.CustomField2Enabled; set => SetLayout(() => _layout.CustomField2Enabled = value); }

        public bool DateEnabled { get => _layout.DateEnabled; set => SetLayout(() => _layout.DateEnabled = value); }

        public bool DeviceUniqueIdEnabled { get => _layout.DeviceUniqueIdEnabled; set => SetLayout(() => _layout.DeviceUniqueIdEnabled = value); }

        public bool VersionEnabled { get => _layout.VersionEnabled; set => SetLayout(() => _layout.VersionEnabled = value); }

        public bool QrCodeEnabled { get => _layout.QrCodeEnabled; set => SetLayout(() => _layout.QrCodeEnabled = value); }

        /// <summary>
        /// The sizes the view offers; a new list is returned on each read.
        /// </summary>
        public List<int> FontSizes => new List<int> { 6, 8, 10, 12, 14 };

        public int FontSize { get => _layout.FontSize; set => SetLayout(() => _layout.FontSize = value); }

        /// <summary>
        /// The label as it is laid out, with the lines it prints for an example device.
        /// </summary>
        public ImageSource LabelPreview
        {
            // Rebuilt on each read from an example storage with a fixed name, version, today's
            // date, two custom values and one feature entry that sets every listed feature item to
            // "1".
            get
            {
                var example = new WorkflowStorage
                {
                    ReadDevice = new DeviceIdentity { DeviceName = "Device", DeviceVersion = "1.0", DeviceIdentifier = PREVIEW_UNIQUE_ID },
                    ConfigurationDateTime = DateTime.Today,
                    SpecificLabelDataValue1 = "Value 1",
                    SpecificLabelDataValue2 = "Value 2"
                };
                example.LabelData.Add(new SerializedFeatureItemData
                {
                    ItemValues = FeatureItems.Select(name => new SerializedFeatureItemData { ItemName = name, ItemValue = "1" }).ToList()
                });
                // The lines come from the layout applied to the example; the image source is made
                // inside the using block, before the drawn label is disposed.
                using (var label = _layout.Draw(_layout.Lines(example), PREVIEW_UNIQUE_ID))
                {
                    return Imaging.CreateBitmapSourceFromHBitmap(label.GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
            }
        }

        public bool LabelDataEnabled { get; set; }

        /// <summary>
        /// Whether the label data takes the specific data the person enters.
        /// </summary>
        public bool LabelPrintingSpecificData { get; set; }

        public bool LabelPrintingIncludeUniqueIdOfDevice { get; set; }

        public string LabelDataLocation { get; set; }

        public ICommand OpenLabelDataLocationDialogCommand => new RelayCommand(parameter =>
        {
            // The dialog opens at the current folder; only an OK answer changes it.
            using (var dialog = new FolderBrowserDialog { SelectedPath = LabelDataLocation })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    LabelDataLocation = dialog.SelectedPath;
                    // The property is a plain auto-property, so the view learns of the new folder
                    // only through this call.
                    InvokePropertyChanged(nameof(LabelDataLocation));
                }
            }
        });

        /// <summary>
        /// Writes the tab's values to the settings and the storage. The three |= lines can switch a
        /// flag on but never off: with DataLoggingUseCustomData already true, an unchecked
        /// LabelPrintingSpecificData leaves it true.
        /// </summary>
        internal override void StorePreferences()
        {
            var settings = WorkflowSettingsManager.Settings;
            _layout.DeviceUniqueIdEnabled |= LabelPrintingIncludeUniqueIdOfDevice;
            settings.LabelLayout = _layout;
            settings.DirectPrinting = DirectPrinting;
            // No chosen printer is stored as an empty string, and the storage takes the same
            // value.
            settings.LabelPrinter = SelectedLabelPrinter ?? string.Empty;
            settings.LabelDataEnabled = LabelDataEnabled;
            settings.LabelDataLocation = LabelDataLocation;
            settings.DataLoggingUseCustomData |= LabelPrintingSpecificData;
            Storage.LabelLayout = _layout;
            Storage.LabelDataPrinterEnable = DirectPrinting;
            Storage.LabelDataPrinter = settings.LabelPrinter;
            // The storage gets an empty location when label data export is off, whatever folder
            // was chosen.
            Storage.LabelDataFileLocation = LabelDataEnabled ? LabelDataLocation : string.Empty;
            Storage.DataLoggingSpecificData |= LabelPrintingSpecificData;
        }

        private void RefreshPrinters()
        {
            // Replaces the list, then announces it so a bound list reads it again.
            _labelPrinters = PrinterUtility.AllInstalledPrinters();
            InvokePropertyChanged(nameof(LabelPrinters));
        }

        /// <summary>
        /// The change runs first, then only LabelPreview is announced, so the preview is redrawn
        /// while the edited property itself raises no notice.
        /// </summary>
        private void SetLayout(Action change)
        {
            change();
            InvokePropertyChanged(nameof(LabelPreview));
        }
    }
}
