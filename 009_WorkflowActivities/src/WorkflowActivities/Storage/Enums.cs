namespace WorkflowActivities.Storage
{
    /// <summary>
    /// How the program exits, and the error an activity ended with; a run that ends well keeps
    /// Success.
    /// </summary>
    public enum ExitCode
    {
        Success = 0,
        UnexpectedError = 1,
        WorkflowFileInvalid = 2,
        FeatureFileDoesnotExist = 3,
        FeatureFileInvalid = 4,
        CommunicationFailed = 5,
        DeviceNotFound = 6,
        DeviceDoesNotMatchFile = 7,
        DeviceAlreadyConfigured = 8,
        FeatureNotSupported = 9,
        FeatureDataInvalid = 10,
        OemWriteProtected = 11,
        WriteFailed = 12,
        VerifyFailed = 13,
        ReadFailed = 14,
        ShortAddressFailed = 15,
        ScheduleFileInvalid = 16,
        ScheduleFailed = 17,
        LabelDataExportFailed = 18,
        DataLoggingFailed = 19,
        PrintingFailed = 20
    }

    /// <summary>
    /// The step of the workflow the person is shown.
    /// </summary>
    public enum Step
    {
        None,
        Welcome,
        PrepareSystem,
        OpenFileSelection,
        EnterBatchSize,
        DiscoverDevices,
        IdentifyDevice,
        Identify,
        Readsettings,
        TechnicalRead,
        WriteApplicationProgram,
        WriteLogicalId,
        ConfigureDevice,
        ScanDaliDevices,
        CalibrateOrChangeDrillCycle,
        FilenameWithBarcodeParsingFailed,
        FindProductComponent,
        SpecificLabelData,
        ValidatePrinter,
        DeviceDone,
        BatchFinished,
        Failed
    }

    public enum DeviceConfigurationMode
    {
        None,
        Normal,
        Unlimited,
        Batch,
        SingleShot
    }

    public enum DeviceConfigurationType
    {
        None,
        FeatureFile,
        SingleShotScheduler,
        PublicViewer,
        Scanner
    }

    /// <summary>
    /// How the feature file is chosen: by the person, or by a scanned barcode naming it.
    /// </summary>
    public enum FeatureFileSelectionMode
    {
        ManualSelection,
        BarcodeReading
    }

    public enum DataLoggingFileGenerationFrequency
    {
        PerDevice,
        PerBatch,
        PerDay,
        PerWeek,
        PerMonth
    }
}
