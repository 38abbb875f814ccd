/*
 * Feeds the startup page: a text summary of the workflow configuration, the visibility of the
 * manual and barcode file-selection areas, and an open-file command, all derived from storage on
 * each read. Opening a file is handed to ShowOpenFileWindowCommand together with the file-system
 * service given at construction.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CommLayerInterface;
using Languages.Resources;
using WorkflowActivities.Storage;
using WpfUtility.Commands;
using MultiOneWorkflowGUI.Models;
using WorkflowDataHandler;
using MultiOneWorkflowGUI.Commands;
using MultiOneWorkflowGUI.Services;

namespace MultiOneWorkflowGUI.ViewModels
{
  public class StartupPageViewModel : ViewModel
  {
    #region Fields
    private readonly IFileSystemService _ioService;
    #endregion

    #region Constructors
    public StartupPageViewModel(WorkflowStorage storage, IFileSystemService ioService) : base(storage)
    {
      _ioService = ioService;
    }

    #endregion

    #region Properties

    /// <summary>
    /// CheckDeviceModel always gets one line, and with DALI communication six more lines follow,
    /// separated by Environment.NewLine, for seven in all. Each line is a localized format filled
    /// with a yes or no text, except IdentifyAlways, which chooses between identifying every device
    /// and identifying only once.
    /// </summary>
    public String WorkflowConfiguration
    {
      get
      {
        String returnValue = String.Format(WorkflowStrings.StartupPageViewModel_UsingCheckDeviceModel,
          Storage.WorkflowConfiguration.CheckDeviceModel ? WorkflowStrings.StartupPageViewModel_Yes : WorkflowStrings.StartupPageViewModel_No);
        if (Storage.CommunicationType == CommType.CommTypeDali)
        {
          returnValue += Environment.NewLine;
          returnValue += String.Format(WorkflowStrings.StartupPageViewModel_UsingWriteAndVerify,
            Storage.WorkflowConfiguration.WriteAndVerify ? WorkflowStrings.StartupPageViewModel_Yes : WorkflowStrings.StartupPageViewModel_No);
          returnValue += Environment.NewLine;
          returnValue += String.Format(WorkflowStrings.StartupPageViewModel_UsingIdentifyAlways,
            Storage.WorkflowConfiguration.IdentifyAlways ? WorkflowStrings.StartupPageViewModel_IdentifyEveryDevice : WorkflowStrings.StartupPageViewModel_IdentifyOnlyOnce);
          returnValue += Environment.NewLine;
          returnValue += String.Format(WorkflowStrings.StartupPageViewModel_UsingMultipleDeviceConfiguring,
           Storage.WorkflowConfiguration.MultipleDeviceConfiguring ? WorkflowStrings.StartupPageViewModel_Yes : WorkflowStrings.StartupPageViewModel_No);
          returnValue += Environment.NewLine;
          returnValue += String.Format(WorkflowStrings.StartupPageViewModel_UsingCommissionAll,
          Storage.WorkflowConfiguration.CommissionAll ? WorkflowStrings.StartupPageViewModel_Yes : WorkflowStrings.StartupPageViewModel_No);
          returnValue += Environment.NewLine;
          returnValue += String.Format(WorkflowStrings.StartupPageViewModel_DaliFactoryNew,
          Storage.WorkflowConfiguration.DaliFactoryNew ? WorkflowStrings.StartupPageViewModel_Yes : WorkflowStrings.StartupPageViewModel_No);
          returnValue += Environment.NewLine;
          returnValue += String.Format(WorkflowStrings.StartupPageViewModel_CheckDevicePresent,
          Storage.WorkflowConfiguration.CheckDevicePresent ? WorkflowStrings.StartupPageViewModel_Yes : WorkflowStrings.StartupPageViewModel_No);

        }
        return returnValue;
      }
    }


    /// <summary>
    /// Visible only in ManualSelection mode; Hidden keeps the layout space reserved.
    /// </summary>
    public Visibility ManualFeaturesFileSelection
    {
      get
      {
        if (Storage.FeatureFileSelectionMode == FeatureFileSelectionMode.ManualSelection)
        {
          return Visibility.Visible;
        }
        return Visibility.Hidden;
      }
    }


    /// <summary>
    /// Visible only in BarcodeReading mode, so in a mode that is neither manual nor barcode, both
    /// areas are hidden.
    /// </summary>
    public Visibility AutomaticFeaturesFileSelection
    {
      get
      {
        if (Storage.FeatureFileSelectionMode != FeatureFileSelectionMode.BarcodeReading)
        {
          return Visibility.Hidden;
        }
        return Visibility.Visible;
      }
    }
   
    /// <summary>
    /// Returns null outside ManualSelection mode, so a control bound to it has no command; in
    /// manual mode a new command is created on each read.
    /// </summary>
    public ICommand ShowOpenFileCommand
    {
      get
      {
        if (Storage.FeatureFileSelectionMode == FeatureFileSelectionMode.ManualSelection)
        {
          return new RelayCommand(parameter =>
          {
            ShowOpenFileWindow();
          });
        }
        return null;
      }
    }


    #endregion
     
    #region Private Methods

    private void ShowOpenFileWindow()
    {
      new ShowOpenFileWindowCommand().Execute(Storage, _ioService);      
    }

    #endregion
  }
}
