using ActivitiesInterface;
using MultiOneWorkflowGUI.Services;
using MultiOneWorkflowGUI.ViewModels;
using WorkflowActivities.Storage;

namespace MultiOneWorkflowGUI.Commands
{
    /// <summary>
    /// Lets the person pick a feature file or a scheduler file and lets the waiting workflow go
    /// on with it; a file of another kind is not taken.
    /// </summary>
    public class ShowOpenFileWindowCommand : ViewModel
    {
        private const string FILTER = "Feature file (*.xml)|*.xml|Scheduler file (*.mos)|*.mos";

        public void Execute(WorkflowStorage storage, IFileSystemService fileSystemService)
        {
            var path = fileSystemService.OpenFile(FILTER);
            if (path == null)
            {
                return;
            }

            Storage = storage;
            SetConfigurationTypeAndFilePath(path);
            if (storage.ConfigurationType != DeviceConfigurationType.None)
            {
                storage.UserAction = UserAction.Continue;
            }
        }
    }
}
