/*
 * Collects six preference tabs over one storage object and saves them together. OK sets
 * OkButtonPressed and, when any tab reports that a restart is needed, raises RequestRestart with
 * an OK/Cancel prompt whose callback is HandleRestartDialogResult; otherwise it stores at once.
 * Storing writes every tab, saves the settings, reports a save failure through
 * SaveExceptionHappened and then raises RequestClose. RestartRequired stays true after the dialog
 * closes only if the restart was confirmed, and the owner reads it to decide on restarting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WorkflowActivities.Storage;
using WpfUtility.Commands;
using Languages.Resources;
using System.Windows.Input;
using MultiOneWorkflowGUI.Models;
using MultiOneWorkflowGUI.ViewModels.Preferences;

namespace MultiOneWorkflowGUI.ViewModels
{
  public class PreferencesViewModel : ViewModel
  {
    #region Events

    public event EventHandler<MessageBoxEventArgs> RequestRestart;
    public event EventHandler<MessageBoxEventArgs> SaveExceptionHappened;
    public event EventHandler RequestClose;

    #endregion

    #region Fields

    private readonly WorkflowStorage _storage;
    /// <summary>
    /// Holds the same tab instances that the properties expose, in creation order, so storing and
    /// the restart check cover every tab.
    /// </summary>
    private readonly List<PreferencesTabItemGenericViewModel> _preferencesViewModels = new List<PreferencesTabItemGenericViewModel>();

    #endregion

    #region Constructors

    public PreferencesViewModel(WorkflowStorage storage)
    {
      _storage = storage;
      InitializeViewModels();
    }

    #endregion

    #region Properties

    public ICommand OkCommand
    {
      get
      {
        return new RelayCommand(parameter =>
          {
            SavePreferences();
          });
      }
    }

    public ICommand CancelCommand
    {
      get
      {
        return new RelayCommand(parameter =>
        {
          InvokeRequestClose();
        });
      }
    }

    public PreferencesTabItemGenericViewModel GeneralPreferencesViewModel { get; private set; }
    public PreferencesTabItemGenericViewModel FileLocationsPreferencesViewModel { get; private set; }
    public PreferencesTabItemGenericViewModel ConfigurationPreferencesViewModel { get; private set; }
    public PreferencesTabItemGenericViewModel LabelDataPreferencesViewModel { get; private set; }
    public PreferencesTabItemGenericViewModel BarcodeReadingPreferencesViewModel { get; private set; }
    public PreferencesTabItemGenericViewModel DataLoggingPreferencesViewModel { get; private set; }

    /// <summary>
    /// True only when at least one tab needs a restart and OK is still confirmed; a canceled
    /// restart prompt clears OkButtonPressed and so makes this false.
    /// </summary>
    public Boolean RestartRequired
    {
      get
      {
        return _preferencesViewModels.Any(x => x.RestartRequired) && OkButtonPressed;
      }
    }

    public Boolean OkButtonPressed { get; set; }

    #endregion
    
    #region Internal methods

    /// <summary>
    /// Tabs store into the settings first, and the settings are saved afterwards.
    /// UserPreferencesLoadFailure is cleared only when the save succeeds, and the close request is
    /// raised whether or not it did.
    /// </summary>
    internal void StorePreferences()
    {
      foreach (PreferencesTabItemGenericViewModel preferencesViewModel in _preferencesViewModels)
      {
        preferencesViewModel.StorePreferences();
      }

      try
      {
        WorkflowSettingsManager.Save();
        _storage.UserPreferencesLoadFailure = false;
      }
      catch (Exception)
      {
        // Any save exception becomes an OK-only error message; with no subscriber it is swallowed
        // without notice.
        if (SaveExceptionHappened != null)
        {
          SaveExceptionHappened(this, new MessageBoxEventArgs(WorkflowStrings.PreferencesViewModel_Error, WorkflowStrings.PreferencesViewModel_Error_SavingPreferences, null, MessageBoxButtons.OK));
        }
      }

      InvokeRequestClose();
    }

    #endregion

    #region Private methods

    private void InitializeViewModels()
    {
      GeneralPreferencesViewModel = new GeneralPreferencesViewModel(_storage);
      _preferencesViewModels.Add(GeneralPreferencesViewModel);

      FileLocationsPreferencesViewModel = new FileLocationsPreferencesViewModel(_storage);
      _preferencesViewModels.Add(FileLocationsPreferencesViewModel);

      ConfigurationPreferencesViewModel = new ConfigurationPreferencesViewModel(_storage); 
      _preferencesViewModels.Add(ConfigurationPreferencesViewModel);

      LabelDataPreferencesViewModel = new LabelDataPreferencesViewModel(_storage);
      _preferencesViewModels.Add(LabelDataPreferencesViewModel);

      BarcodeReadingPreferencesViewModel = new BarcodeReadingPreferencesViewModel(_storage);
      _preferencesViewModels.Add(BarcodeReadingPreferencesViewModel);

      DataLoggingPreferencesViewModel = new DataLoggingPreferencesViewModel(_storage);
      _preferencesViewModels.Add(DataLoggingPreferencesViewModel);
    }

    private void SavePreferences()
    {
      // Must be set before RestartRequired is read, since that property requires it.
      OkButtonPressed = true;

      if (RestartRequired)
      {
        InvokeRequestRestart();
      }
      else
      {
        StorePreferences();
      }  
    }

    /// <summary>
    /// Callback for the restart prompt: OK stores and closes, while any other result clears
    /// OkButtonPressed and stores nothing. The dialog stays open in that case because no close is
    /// requested.
    /// </summary>
    private void HandleRestartDialogResult(DialogResult result)
    {
      if (result == DialogResult.OK)
      {
        OkButtonPressed = true;

        StorePreferences();
      }
      else
      {
        OkButtonPressed = false;
      }
    }

    private void InvokeRequestRestart()
    {
      if (RequestRestart != null)
      {
        RequestRestart(this, new MessageBoxEventArgs(WorkflowStrings.PreferencesView_RestartDialog_Title, WorkflowStrings.PreferencesView_RestartDialog_Text, HandleRestartDialogResult, MessageBoxButtons.OKCancel));
      }
    }

    private void InvokeRequestClose()
    {
      if (RequestClose != null)
      {
        RequestClose(this, EventArgs.Empty);
      }
    }

    #endregion
  }
}
