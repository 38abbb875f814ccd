/*
 * Checks the Dali209 feature plugin's data handler and view model against one simulated DALI
 * driver. Settings fills a view model with known values. Handler joins the plugin's data handler
 * to its commissioning script over the simulated bus. Bus builds that bus with a driver at short
 * address 5 whose feature bank starts as 45 bytes of 0xFF. The tests write and read back through
 * that bank, load incomplete file data and validate limits.
 */
using System;
using System.IO;
using System.Linq;
using CommLayer;
using FeatureDali209;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Stubs;
using Utility;
using Xunit;

namespace Tests
{
    public class FeatureDali209Tests
    {
        /// <summary>
        /// The memory bank the feature's bytes are expected in; GuiWorkflowTests uses the same
        /// number.
        /// </summary>
        private const ushort FEATURE_BANK = 25621;

        private readonly FeatureDali209.FeatureDali209 _plugin = new FeatureDali209.FeatureDali209();

        private Dali209ViewModelData Settings()
        {
            var model = (Dali209ViewModelData)_plugin.GetViewModel(1);
            model.CCTCoolest.Value = 153;
            model.CCTWarmest.Value = 370;
            model.PowerOnCCT.Value = 250;
            model.SystemFailureCCT.Value = 300;
            model.Scene0.Value = 4000;
            model.Scene1.Value = 200;
            model.Scene15.Value = 0x1234;
            model.CCTStep.Value = 10;
            return model;
        }

        /// <summary>The data handler with the commissioning script, as the feature host joins them.</summary>
        private FeatureDataHandlerBase Handler(FeatureViewModel model, SimulatedDaliInterface bus)
        {
            var handler = _plugin.GetDataHandler(model);
            handler.Script = _plugin.GetScript(QuarkStringsLightNg.FeatureScripts.COMMISSIONING, new CommunicationManager(bus));
            // Short address 5 matches the driver Bus builds.
            handler.ReadNode = handler.WriteNode = new NetworkNode { ShortAddress = 5 };
            return handler;
        }

        private static SimulatedDaliInterface Bus(out SimulatedDaliDriver driver)
        {
            driver = new SimulatedDaliDriver(5, "driver-5");
            // 45 bytes is what the write test accounts for: 4 skipped and 41 compared.
            driver.SetMemoryBank(FEATURE_BANK, Enumerable.Repeat((byte)0xFF, 45).ToArray());
            var bus = new SimulatedDaliInterface();
            bus.Drivers.Add(driver);
            return bus;
        }

        [Fact]
        public void WritesTheSettingsToTheDriverAndReadsThemBack()
        {
            var bus = Bus(out var driver);
            var model = Settings();
            var handler = Handler(model, bus);

            handler.WriteConfiguration();

            // Each value is a big-endian 16-bit number: 153 is 0x0099, 370 is 0x0172, 250 is
            // 0x00FA, 300 is 0x012C, 4000 is 0x0FA0 and 200 is 0x00C8. They run in the order
            // coolest, warmest, power-on, system failure, scene 0, scene 1.
            var expected = new byte[] { 0x00, 0x99, 0x01, 0x72, 0x00, 0xFA, 0x01, 0x2C, 0x0F, 0xA0, 0x00, 0xC8 }
                .Concat(Enumerable.Repeat((byte)0xFF, 26)).Concat(new byte[] { 0x12, 0x34, 0x0A });
            Assert.Equal(expected, driver.MemoryBank(FEATURE_BANK).Skip(4));
            Assert.True(driver.IsLocked(FEATURE_BANK));

            Assert.True(handler.VerifyConfiguration());
            var readBack = (Dali209ViewModelData)handler.TempModel;
            Assert.True(model.EqualsViewModelFromDevice(readBack, false, true));
            // Scene2's bytes stayed 0xFFFF, so it reads back as ushort.MaxValue.
            Assert.Equal(ushort.MaxValue, readBack.Scene2.Value);
            Assert.Equal(0x1234, readBack.Scene15.Value);
        }

        [Fact]
        public void VerifyFailsWhenTheDriverHoldsOtherValues()
        {
            var bus = Bus(out _);
            // The first handler writes 200 for Scene1, while the second, on the same bus, expects
            // 201.
            Handler(Settings(), bus).WriteConfiguration();
            var other = Settings();
            other.Scene1.Value = 201;

            Assert.False(Handler(other, bus).VerifyConfiguration());
        }

        [Fact]
        public void AWriteOrReadTheDriverDoesNotAnswerFails()
        {
            // The bus holds no driver, so neither a write nor a read gets an answer.
            var bus = new SimulatedDaliInterface();
            var handler = Handler(Settings(), bus);

            Assert.Throws<IOException>(() => handler.WriteConfiguration());
            Assert.Throws<IOException>(() => handler.ReadConfiguration());
        }

        [Fact]
        public void LoadingDataWithoutEverySettingGivesNothingAndAnError()
        {
            // Unlike Handler's result, this handler has no script or node; only its file-data
            // calls are used.
            var handler = _plugin.GetDataHandler(Settings());
            var data = ((IFileDataHandler)handler).GetFeatureData(true);
            // Removing the one Scene7 entry is expected to make the whole load fail.
            data.ItemData.Remove(FeatureSet.Dali209.Scene7Dali209);
            string error = null;
            handler.ErrorMessage += (s, e) => error = e.Message;

            Assert.Null(((IFileDataHandler)handler).SetFeatureData(data, false, true));
            Assert.Equal("The values of feature Dali209 could not be loaded.", error);
        }

        [Fact]
        public void ValidationRejectsValuesOutsideTheLimitsAndLetsNotSetPass()
        {
            var model = Settings();
            model.PowerOnCCT.Min = 153;
            model.PowerOnCCT.Max = 370;
            model.SystemFailureCCT.Min = 153;
            model.SystemFailureCCT.Max = 370;
            // This is the value the test name calls not set; it is expected to pass although it
            // lies above Max.
            model.SystemFailureCCT.Value = ushort.MaxValue;

            model.Validate();
            Assert.True(model.IsValid);

            model.PowerOnCCT.Value = 100;
            model.Validate();
            Assert.False(model.IsValid);
            Assert.Equal(ParameterStatus.Invalid, model.PowerOnCCT.Status);
            Assert.False(((IFileDataHandler)_plugin.GetDataHandler(model)).IsDataValidForSaving());

            model.PowerOnCCT.Value = 200;
            // The step's limit falls between 48 and 49 for these settings, and the test checks
            // both sides.
            model.CCTStep.Value = 49;
            model.Validate();
            Assert.False(model.IsValid);
            Assert.Equal(ParameterStatus.Invalid, model.CCTStep.Status);

            model.CCTStep.Value = 48;
            model.Validate();
            Assert.True(model.IsValid);
            // PowerOnCCT is Valid again, so Validate recomputes each status rather than keeping an
            // earlier Invalid.
            Assert.Equal(ParameterStatus.Valid, model.PowerOnCCT.Status);
        }
    }
}
