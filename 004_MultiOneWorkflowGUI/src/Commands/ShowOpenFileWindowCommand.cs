using System.IO;
using ActivitiesInterface;
using MultiOneWorkflowGUI.Services;
using WorkflowActivities.Storage;

namespace MultiOneWorkflowGUI.Commands
{
    /// <summary>
    /// Lets the person pick a feature file or a scheduler file and lets the waiting workflow go
    /// on with it.
    /// </summary>
    public class ShowOpenFileWindowCommand
    {
        private const string FILTER = "Feature file (*.xml)|*.xml|Scheduler file (*.mos)|*.mos";

        public void Execute(WorkflowStorage storage, IFileSystemService fileSystemService)
        {
            var path = fileSystemService.OpenFile(FILTER);
            if (path == null)
            {
                return;
            }

            if (Path.GetExtension(path) == ".mos")
            {
                storage.ConfigurationType = DeviceConfigurationType.SingleShotScheduler;
                storage.SingleShotSchedulerFileLocation = path;
                storage.FileLocation = string.Empty;
            }
            else
            {
                storage.ConfigurationType = DeviceConfigurationType.FeatureFile;
                storage.FileLocation = path;
                storage.SingleShotSchedulerFileLocation = string.Empty;
            }

            storage.UserAction = UserAction.Continue;
        }
    }
}
