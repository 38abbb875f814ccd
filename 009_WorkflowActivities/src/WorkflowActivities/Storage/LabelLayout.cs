using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using QRCoder;

namespace WorkflowActivities.Storage
{
    /// <summary>
    /// How a device's label is laid out: its size, font, and which of the device's data it shows.
    /// </summary>
    public class LabelLayout
    {
        public double HeightMillimetres { get; set; } = 30;

        public double WidthMillimetres { get; set; } = 60;

        public int FontSize { get; set; } = 8;

        /// <summary>
        /// Two settings of the device's features to show, by item name.
        /// </summary>
        public bool Feature1Enabled { get; set; }

        public string Feature1 { get; set; } = string.Empty;

        public bool Feature2Enabled { get; set; }

        public string Feature2 { get; set; } = string.Empty;

        /// <summary>
        /// The two values of specific data the person enters.
        /// </summary>
        public bool CustomField1Enabled { get; set; }

        public bool CustomField2Enabled { get; set; }

        public bool DateEnabled { get; set; }

        public bool DeviceUniqueIdEnabled { get; set; }

        public bool VersionEnabled { get; set; }

        /// <summary>
        /// A QR code of the device's unique id.
        /// </summary>
        public bool QrCodeEnabled { get; set; }

        private const double DOTS_PER_MILLIMETRE = 300 / 25.4;

        /// <summary>
        /// The lines the label shows for the device configured last: its name, then the data
        /// this layout enables.
        /// </summary>
        public List<string> Lines(WorkflowStorage storage)
        {
            var device = storage.ReadDevice;
            var items = storage.LabelData.SelectMany(item => item.ItemValues).ToList();
            string Item(string name) => name + ": " + items.FirstOrDefault(item => item.ItemName == name)?.ItemValue;
            var lines = new List<string> { VersionEnabled ? device.DisplayName : device.DeviceName };
            lines.AddRange(new[]
            {
                DeviceUniqueIdEnabled ? device.DeviceIdentifier : null,
                DateEnabled ? storage.ConfigurationDateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null,
                Feature1Enabled ? Item(Feature1) : null,
                Feature2Enabled ? Item(Feature2) : null,
                CustomField1Enabled ? storage.SpecificLabelDataValue1 : null,
                CustomField2Enabled ? storage.SpecificLabelDataValue2 : null
            }.Where(line => line != null));
            return lines;
        }

        /// <summary>
        /// Draws the lines, and the QR code of the text when it is enabled, on a white label of
        /// the layout's size at 300 dpi.
        /// </summary>
        public Bitmap Draw(IEnumerable<string> lines, string qrCodeText)
        {
            var label = new Bitmap(Math.Max(1, (int)(WidthMillimetres * DOTS_PER_MILLIMETRE)), Math.Max(1, (int)(HeightMillimetres * DOTS_PER_MILLIMETRE)));
            using (var graphics = Graphics.FromImage(label))
            using (var font = new Font(FontFamily.GenericSansSerif, FontSize))
            {
                graphics.Clear(Color.White);
                var top = 0f;
                foreach (var line in lines)
                {
                    graphics.DrawString(line, font, Brushes.Black, 0, top);
                    top += font.GetHeight(graphics);
                }

                if (QrCodeEnabled)
                {
                    using (var data = new QRCodeGenerator().CreateQrCode(qrCodeText, QRCodeGenerator.ECCLevel.M))
                    using (var code = new QRCode(data).GetGraphic(4))
                    {
                        graphics.DrawImage(code, label.Width - label.Height, 0, label.Height, label.Height);
                    }
                }
            }

            return label;
        }
    }
}
