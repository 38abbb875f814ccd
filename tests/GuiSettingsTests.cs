/*
 * Checks that WorkflowSettings.ApplyTo fills the storage's workflow configuration from the
 * settings' own flags when local preferences are used. When the workflow configuration is chosen
 * instead, it fills it from the copied example's workflow file, which also sets DALI as the
 * communication type.
 */
using System;
using System.IO;
using CommLayerInterface;
using MultiOneWorkflowGUI.Models;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The GUI's settings file and the storage the GUI's start fills from it; no WPF type is used.
    /// </summary>
    public class GuiSettingsTests : ExampleFolder
    {
        [Fact]
        public void TheStorageTakesTheWorkflowConfigurationFromTheLocalPreferencesOrFromTheFile()
        {
            var settings = new WorkflowSettings { UseLocalPreferences = true, DaliVerify = true, DaliFactoryNew = true };
            settings.WorkflowConfigurationFileLocation = InFolder("workflow.txt");
            var storage = new WorkflowStorage();

            settings.ApplyTo(storage);

            Assert.True(storage.WorkflowConfiguration.WriteAndVerify);
            Assert.True(storage.WorkflowConfiguration.DaliFactoryNew);
            Assert.False(storage.WorkflowConfiguration.CheckDeviceModel);
            Assert.True(storage.WorkflowConfiguration.IsValid);

            settings.UseLocalPreferences = false;
            settings.UseWorkflowConfig = true;
            // The second ApplyTo on the same storage replaces the first one's values:
            // DaliFactoryNew, true before, is expected to be false now.
            settings.ApplyTo(storage);

            Assert.True(storage.WorkflowConfiguration.WriteAndVerify);
            Assert.True(storage.WorkflowConfiguration.CheckDeviceModel);
            Assert.False(storage.WorkflowConfiguration.DaliFactoryNew);
            Assert.Equal(CommType.CommTypeDali, storage.CommunicationType);
        }
    }
}
