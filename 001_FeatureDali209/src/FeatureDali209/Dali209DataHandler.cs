/*
 * Moves 21 integer settings between three forms: a keyed FeatureData container of one-row
 * DataTables, a Dali209ViewModelData model, and a 41-byte buffer queued to the script. The
 * settings are sixteen scene values and five CCT-related values. SetFeatureData and GetFeatureData
 * form the FeatureData round trip. GetFeatureData stores each value in a table whose item key,
 * table name and column name are the same FeatureSet.Dali209 string. SetFeatureData reads each
 * value back by that key from row 0, after CheckData confirms all 21 keys are present.
 * WriteConfiguration packs the live model into bytes, ReadConfiguration starts a read under
 * FeatureSet.Dali209.Values, and HandleFeatureDataReceived copies the script's tables into the
 * temporary model when that same name arrives.
 */
using System.Data;
using System.Linq;
using FeatureGenerics.DataHandler;
using Utility;

namespace FeatureDali209
{
    /// <summary>
    /// Connects the base class's Model, TempModel, Script, node and error-reporting members to the
    /// Dali209 field set. Every value handled here is an int addressed by a FeatureSet.Dali209
    /// string constant. That constant serves as item key, table name and column name at once, so
    /// the three methods that touch FeatureData must agree on the same 21 constants.
    /// </summary>
    public class Dali209DataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        /// <summary>
        /// Typed view of the base Model. The cast throws InvalidCastException if Model holds any
        /// other type, and every method that reads ViewModel depends on it succeeding.
        /// </summary>
        private Dali209ViewModelData ViewModel => (Dali209ViewModelData)Model;
        /// <summary>
        /// Typed view of TempModel, the object HandleFeatureDataReceived fills from script data. It
        /// has the same cast rule as ViewModel.
        /// </summary>
        private Dali209ViewModelData TempViewModel => (Dali209ViewModelData)TempModel;

        /// <summary>
        /// Hands the view model and FeatureSet.Dali209 to the base. This class adds no fields of
        /// its own; all state lives in the base.
        /// </summary>
        public Dali209DataHandler(FeatureGenerics.ViewModel.FeatureViewModel viewModel) : base(viewModel, FeatureSet.Dali209)
        {

        }
        /// <summary>
        /// Returns Model.IsValid as it stands. It does not call Validate itself, so the result
        /// depends on whatever last updated IsValid.
        /// </summary>
        public bool IsDataValidForSaving()
        {
            return Model.IsValid;
        }
        /// <summary>
        /// Builds a model from FeatureData and returns it, or reports an error and returns null
        /// when any of the 21 required items is missing. allowLoadingConfiguration decides whether
        /// the stored values replace the cloned ones. With false, the caller still gets a validated
        /// clone of the current values.
        /// </summary>
        public FeatureGenerics.ViewModel.FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // Rejecting incomplete data before any lookup keeps the per-key indexing below from
            // running against a partial set. Extra items beyond the 21 are tolerated.
            if (CheckData(data) == false)
            {
                // FeatureId is passed as the format argument so the reported message identifies
                // this feature. No description accompanies it.
                string message = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
                string description = null;
                InvokeErrorMessage(message, description);
                // Failure is signalled by null, not by an empty or invalid model, so callers must
                // check for null before using the result.
                return null;
            }
            // Loaded values are written into the object returned by Clone, not into Model
            // directly. If the load is abandoned or the model is never adopted, the live ViewModel
            // keeps its values, provided Clone returns a separate object.
            Dali209ViewModelData model = (Dali209ViewModelData)ViewModel.Clone();
            if (allowLoadingConfiguration)
            {
                // Suspending before the first assignment and resuming after the last keeps the 21
                // value writes together as one batch. ResumeEvents further down must stay paired
                // with this call.
                model.SuspendEvents();

                #region Extract data for all scenes
                // Each item holds a one-row table whose single column has the same name as the
                // item key, the shape GetFeatureData writes. Row 0 is read and unboxed with (int).
                // That throws if the table has no rows, or if the cell holds DBNull or any type
                // other than Int32; a boxed long 5, for example, would not unbox.
                FeatureItemData item;
                item = data.ItemData[FeatureSet.Dali209.Scene0Dali209];
                // Scene n from the data goes into model property Scene n; the key and the property
                // must match by number or a value lands in the wrong scene.
                model.Scene0.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene0Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene1Dali209];
                model.Scene1.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene1Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene2Dali209];
                model.Scene2.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene2Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene3Dali209];
                model.Scene3.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene3Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene4Dali209];
                model.Scene4.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene4Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene5Dali209];
                model.Scene5.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene5Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene6Dali209];
                model.Scene6.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene6Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene7Dali209];
                model.Scene7.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene7Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene8Dali209];
                model.Scene8.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene8Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene9Dali209];
                model.Scene9.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene9Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene10Dali209];
                model.Scene10.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene10Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene11Dali209];
                model.Scene11.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene11Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene12Dali209];
                model.Scene12.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene12Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene13Dali209];
                model.Scene13.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene13Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene14Dali209];
                model.Scene14.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene14Dali209];

                item = data.ItemData[FeatureSet.Dali209.Scene15Dali209];
                model.Scene15.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.Scene15Dali209];
                #endregion Extract data for all scenes

                // The five CCT-related values follow the same one-row pattern. PowerOnCCT uses the
                // Dali209-suffixed constant, while the other four use constants without that
                // suffix.
                item = data.ItemData[FeatureSet.Dali209.PowerOnCCTDali209];
                model.PowerOnCCT.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.PowerOnCCTDali209];

                item = data.ItemData[FeatureSet.Dali209.SystemFailureCCT];
                model.SystemFailureCCT.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.SystemFailureCCT];

                item = data.ItemData[FeatureSet.Dali209.CCTWarmest];
                model.CCTWarmest.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.CCTWarmest];

                item = data.ItemData[FeatureSet.Dali209.CCTCoolest];
                model.CCTCoolest.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.CCTCoolest];

                item = data.ItemData[FeatureSet.Dali209.CCTStep];
                // CCTStep is loaded as a full int here; only WriteConfiguration later narrows it
                // to one byte.
                model.CCTStep.Value = (int)item.FeatureData.Rows[0][FeatureSet.Dali209.CCTStep];

                // Events resume before Validate, so validation runs with events active and sees
                // all 21 newly loaded values rather than a mix.
                model.ResumeEvents();
            }
            #region Validate model
            // Validation runs whether or not values were loaded, so the returned model's validity
            // matches its values. An invalid model is still returned, not null.
            model.Validate();
            #endregion Validate model
            return model;
        }
        /// <summary>
        /// Produces FeatureData for storage. A new container tagged with FeatureId,
        /// Model.FeatureIdExtension and Model.FeatureVersion is always returned. It holds 21 items
        /// when saving is allowed and the model is valid, and no items otherwise.
        /// </summary>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
            // An invalid model produces an error message and the bare container. Because that
            // container has zero items, just like the allowSaving == false case, callers cannot
            // tell the two apart by a null check.
            if (ViewModel.IsValid == false)
            {
                string message = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
                string description = null;
                InvokeErrorMessage(message, description);
                // Returning the empty container instead of null means a caller storing the result
                // writes an item-less FeatureData, which CheckData would later reject on load.
                return data;
            }
            // Each item below is built the same way: a DataTable named by the key, one int column
            // named by the key, one row holding the value, wrapped in a FeatureItemData stored
            // under that key. SetFeatureData and CheckData rely on exactly this key set and shape.
            // Adding or renaming a field therefore means changing all three places together.
            if (allowSaving)
            {
                // Produce data item for Scene 0
                #region Produce data item Scene0
                DataTable scene0Table = new DataTable(FeatureSet.Dali209.Scene0Dali209);
                // typeof(int) makes the column Int32, which the (int) unbox in SetFeatureData
                // requires. A Scene0 value of 300, for example, is stored as a boxed Int32 300.
                scene0Table.Columns.Add(FeatureSet.Dali209.Scene0Dali209, typeof(int));
                // Rows.Add with one argument fills the single column and yields exactly one row,
                // the row 0 that SetFeatureData reads back.
                scene0Table.Rows.Add(ViewModel.Scene0.Value);
                FeatureItemData scene0ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene0Dali209,
                    FeatureData = scene0Table
                };
                // ItemName and the key passed to Add are the same constant, so a lookup by that
                // constant in SetFeatureData finds this item.
                data.ItemData.Add(scene0ItemData.ItemName, scene0ItemData);
                #endregion Produce data item

                // Produce data item for Scene 1
                #region Produce data item Scene1
                DataTable scene1Table = new DataTable(FeatureSet.Dali209.Scene1Dali209);
                scene1Table.Columns.Add(FeatureSet.Dali209.Scene1Dali209, typeof(int));
                scene1Table.Rows.Add(ViewModel.Scene1.Value);
                FeatureItemData scene1ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene1Dali209,
                    FeatureData = scene1Table
                };
                data.ItemData.Add(scene1ItemData.ItemName, scene1ItemData);
                #endregion Produce data item

                // Produce data item for Scene 2
                #region Produce data item Scene2
                DataTable scene2Table = new DataTable(FeatureSet.Dali209.Scene2Dali209);
                scene2Table.Columns.Add(FeatureSet.Dali209.Scene2Dali209, typeof(int));
                scene2Table.Rows.Add(ViewModel.Scene2.Value);
                FeatureItemData scene2ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene2Dali209,
                    FeatureData = scene2Table
                };
                data.ItemData.Add(scene2ItemData.ItemName, scene2ItemData);
                #endregion Produce data item

                // Produce data item for Scene 3
                #region Produce data item Scene3
                DataTable scene3Table = new DataTable(FeatureSet.Dali209.Scene3Dali209);
                scene3Table.Columns.Add(FeatureSet.Dali209.Scene3Dali209, typeof(int));
                scene3Table.Rows.Add(ViewModel.Scene3.Value);
                FeatureItemData scene3ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene3Dali209,
                    FeatureData = scene3Table
                };
                data.ItemData.Add(scene3ItemData.ItemName, scene3ItemData);
                #endregion Produce data item

                // Produce data item for Scene 4
                #region Produce data item Scene4
                DataTable scene4Table = new DataTable(FeatureSet.Dali209.Scene4Dali209);
                scene4Table.Columns.Add(FeatureSet.Dali209.Scene4Dali209, typeof(int));
                scene4Table.Rows.Add(ViewModel.Scene4.Value);
                FeatureItemData scene4ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene4Dali209,
                    FeatureData = scene4Table
                };
                data.ItemData.Add(scene4ItemData.ItemName, scene4ItemData);
                #endregion Produce data item

                // Produce data item for Scene 5
                #region Produce data item Scene5
                DataTable scene5Table = new DataTable(FeatureSet.Dali209.Scene5Dali209);
                scene5Table.Columns.Add(FeatureSet.Dali209.Scene5Dali209, typeof(int));
                scene5Table.Rows.Add(ViewModel.Scene5.Value);
                FeatureItemData scene5ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene5Dali209,
                    FeatureData = scene5Table
                };
                data.ItemData.Add(scene5ItemData.ItemName, scene5ItemData);
                #endregion Produce data item

                // Produce data item for Scene 6
                #region Produce data item Scene6
                DataTable scene6Table = new DataTable(FeatureSet.Dali209.Scene6Dali209);
                scene6Table.Columns.Add(FeatureSet.Dali209.Scene6Dali209, typeof(int));
                scene6Table.Rows.Add(ViewModel.Scene6.Value);
                FeatureItemData scene6ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene6Dali209,
                    FeatureData = scene6Table
                };
                data.ItemData.Add(scene6ItemData.ItemName, scene6ItemData);
                #endregion Produce data item

                // Produce data item for Scene 7
                #region Produce data item Scene7
                DataTable scene7Table = new DataTable(FeatureSet.Dali209.Scene7Dali209);
                scene7Table.Columns.Add(FeatureSet.Dali209.Scene7Dali209, typeof(int));
                scene7Table.Rows.Add(ViewModel.Scene7.Value);
                FeatureItemData scene7ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene7Dali209,
                    FeatureData = scene7Table
                };
                // Scenes are stored in ascending order, but nothing reads them by position; every
                // reader looks items up by key.
                data.ItemData.Add(scene7ItemData.ItemName, scene7ItemData);
                #endregion Produce data item

                // Produce data item for Scene 8
                #region Produce data item for Scene8
                DataTable scene8Table = new DataTable(FeatureSet.Dali209.Scene8Dali209);
                scene8Table.Columns.Add(FeatureSet.Dali209.Scene8Dali209, typeof(int));
                scene8Table.Rows.Add(ViewModel.Scene8.Value);
                FeatureItemData scene8ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene8Dali209,
                    FeatureData = scene8Table
                };
                data.ItemData.Add(scene8ItemData.ItemName, scene8ItemData);
                #endregion Produce data item

                // Produce data item for Scene 9
                #region Produce data item Scene9
                DataTable scene9Table = new DataTable(FeatureSet.Dali209.Scene9Dali209);
                scene9Table.Columns.Add(FeatureSet.Dali209.Scene9Dali209, typeof(int));
                scene9Table.Rows.Add(ViewModel.Scene9.Value);
                FeatureItemData scene9ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene9Dali209,
                    FeatureData = scene9Table
                };
                data.ItemData.Add(scene9ItemData.ItemName, scene9ItemData);
                #endregion Produce data item

                // Produce data item for Scene 10
                #region Produce data item for Scene10
                DataTable scene10Table = new DataTable(FeatureSet.Dali209.Scene10Dali209);
                scene10Table.Columns.Add(FeatureSet.Dali209.Scene10Dali209, typeof(int));
                scene10Table.Rows.Add(ViewModel.Scene10.Value);
                FeatureItemData scene10ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene10Dali209,
                    FeatureData = scene10Table
                };
                data.ItemData.Add(scene10ItemData.ItemName, scene10ItemData);
                #endregion Produce data item

                // Produce data item for Scene 11
                #region Produce data item Scene11
                DataTable scene11Table = new DataTable(FeatureSet.Dali209.Scene11Dali209);
                scene11Table.Columns.Add(FeatureSet.Dali209.Scene11Dali209, typeof(int));
                scene11Table.Rows.Add(ViewModel.Scene11.Value);
                FeatureItemData scene11ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene11Dali209,
                    FeatureData = scene11Table
                };
                data.ItemData.Add(scene11ItemData.ItemName, scene11ItemData);
                #endregion Produce data item

                // Produce data item for Scene 12
                #region Produce data item for Scene12
                DataTable scene12Table = new DataTable(FeatureSet.Dali209.Scene12Dali209);
                scene12Table.Columns.Add(FeatureSet.Dali209.Scene12Dali209, typeof(int));
                scene12Table.Rows.Add(ViewModel.Scene12.Value);
                FeatureItemData scene12ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene12Dali209,
                    FeatureData = scene12Table
                };
                data.ItemData.Add(scene12ItemData.ItemName, scene12ItemData);
                #endregion Produce data item

                // Produce data item for Scene 13
                #region Produce data item Scene13
                DataTable scene13Table = new DataTable(FeatureSet.Dali209.Scene13Dali209);
                scene13Table.Columns.Add(FeatureSet.Dali209.Scene13Dali209, typeof(int));
                scene13Table.Rows.Add(ViewModel.Scene13.Value);
                FeatureItemData scene13ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene13Dali209,
                    FeatureData = scene13Table
                };
                data.ItemData.Add(scene13ItemData.ItemName, scene13ItemData);
                #endregion Produce data item

                // Produce data item for Scene 14
                #region Produce data item Scene14
                DataTable scene14Table = new DataTable(FeatureSet.Dali209.Scene14Dali209);
                scene14Table.Columns.Add(FeatureSet.Dali209.Scene14Dali209, typeof(int));
                scene14Table.Rows.Add(ViewModel.Scene14.Value);
                FeatureItemData scene14ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene14Dali209,
                    FeatureData = scene14Table
                };
                data.ItemData.Add(scene14ItemData.ItemName, scene14ItemData);
                #endregion Produce data item

                // Produce data item for Scene 15
                #region Produce data item Scene15
                DataTable scene15Table = new DataTable(FeatureSet.Dali209.Scene15Dali209);
                scene15Table.Columns.Add(FeatureSet.Dali209.Scene15Dali209, typeof(int));
                scene15Table.Rows.Add(ViewModel.Scene15.Value);
                FeatureItemData scene15ItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.Scene15Dali209,
                    FeatureData = scene15Table
                };
                // Scene15 is the last scene item. At this point the container holds the 16 scene
                // entries, and the five CCT-related ones follow.
                data.ItemData.Add(scene15ItemData.ItemName, scene15ItemData);
                #endregion Produce data item

                // Produce data item for Power On CCT
                #region Produce data item PowerOnCCT
                DataTable powerOnCCTDataTable = new DataTable(FeatureSet.Dali209.PowerOnCCTDali209);
                powerOnCCTDataTable.Columns.Add(FeatureSet.Dali209.PowerOnCCTDali209, typeof(int));
                powerOnCCTDataTable.Rows.Add(ViewModel.PowerOnCCT.Value);
                FeatureItemData powerOnCCTItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.PowerOnCCTDali209,
                    FeatureData = powerOnCCTDataTable
                };
                // The order of these CCT items differs from both the byte order in
                // WriteConfiguration and the order in CheckData's list. Neither matters here
                // because every access to FeatureData is by key.
                data.ItemData.Add(powerOnCCTItemData.ItemName, powerOnCCTItemData);
                #endregion Produce data item

                // Produce data item for System Failure CCT
                #region Produce data item SystemFailureCCT
                DataTable systemFailureCCTDataTable = new DataTable(FeatureSet.Dali209.SystemFailureCCT);
                systemFailureCCTDataTable.Columns.Add(FeatureSet.Dali209.SystemFailureCCT, typeof(int));
                systemFailureCCTDataTable.Rows.Add(ViewModel.SystemFailureCCT.Value);
                FeatureItemData systemFailureCCTItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.SystemFailureCCT,
                    FeatureData = systemFailureCCTDataTable
                };
                data.ItemData.Add(systemFailureCCTItemData.ItemName, systemFailureCCTItemData);
                #endregion Produce data item

                // Produce data item for CCT Coolest
                #region Produce data item CCTCoolest
                DataTable cctCoolestDataTable = new DataTable(FeatureSet.Dali209.CCTCoolest);
                cctCoolestDataTable.Columns.Add(FeatureSet.Dali209.CCTCoolest, typeof(int));
                cctCoolestDataTable.Rows.Add(ViewModel.CCTCoolest.Value);
                FeatureItemData cctCoolestItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.CCTCoolest,
                    FeatureData = cctCoolestDataTable
                };
                // CCTCoolest is added before CCTWarmest here, matching their byte positions 0-1
                // and 2-3 in WriteConfiguration but not the order SetFeatureData reads them in.
                data.ItemData.Add(cctCoolestItemData.ItemName, cctCoolestItemData);
                #endregion Produce data item

                // Produce data item for CCT Warmest
                #region Produce data item for CCT Warmest
                DataTable cctWarmestDataTable = new DataTable(FeatureSet.Dali209.CCTWarmest);
                cctWarmestDataTable.Columns.Add(FeatureSet.Dali209.CCTWarmest, typeof(int));
                cctWarmestDataTable.Rows.Add(ViewModel.CCTWarmest.Value);
                FeatureItemData cctWarmestItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.CCTWarmest,
                    FeatureData = cctWarmestDataTable
                };
                data.ItemData.Add(cctWarmestItemData.ItemName, cctWarmestItemData);
                #endregion

                // Produce data item for CCT Step
                #region Produce data item CCTStep
                DataTable cctStepDataTable = new DataTable(FeatureSet.Dali209.CCTStep);
                cctStepDataTable.Columns.Add(FeatureSet.Dali209.CCTStep, typeof(int));
                cctStepDataTable.Rows.Add(ViewModel.CCTStep.Value);
                FeatureItemData cctStepItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.Dali209.CCTStep,
                    FeatureData = cctStepDataTable
                };
                // CCTStep is stored as a full int; a file can therefore hold a value wider than
                // the single byte WriteConfiguration sends.
                data.ItemData.Add(cctStepItemData.ItemName, cctStepItemData);
                #endregion Produce data item
            }
            // Reaching here with allowSaving true gives 21 items; with false, the container is
            // returned with none.
            return data;
        }
        /// <summary>
        /// Starts a read of the whole set. The script call is given ReadNode and run through the
        /// base helper under FeatureSet.Dali209.Values, the same name HandleFeatureDataReceived
        /// checks for.
        /// </summary>
        public override void ReadConfiguration()
        {
            // Script must be a LightingFeatureScript; any other script type makes this cast throw
            // before anything is queued.
            LightingFeatureScript script = (LightingFeatureScript)Script;
            base.ExecuteReadWriteFunction(() => script.ClearFeatureData(ReadNode), FeatureSet.Dali209.Values);
        }
        /// <summary>
        /// Packs the live ViewModel into a 41-byte buffer and queues it for WriteNode. Bytes 0-1
        /// hold CCTCoolest, 2-3 CCTWarmest, 4-5 PowerOnCCT and 6-7 SystemFailureCCT. Bytes 8-39
        /// hold Scene0 to Scene15 at 8 + 2n, and byte 40 holds CCTStep. Each two-byte value is
        /// written high byte first.
        /// </summary>
        public override void WriteConfiguration()
        {
            LightingFeatureScript daliScript = (LightingFeatureScript)Script;
            // All 41 bytes are assigned below, but out of index order. The index, not the
            // statement position, defines the layout.
            byte[] data = new byte[41];
            #region Scene0
            // The shift by 8 followed by the (byte) cast keeps bits 8-15, and the next line keeps
            // bits 0-7. Scene0 = 4000 (0x0FA0) gives data[8] = 0x0F and data[9] = 0xA0. In the
            // default unchecked context, bits above 15 are dropped, so 70000 (0x11170) is sent as
            // 0x11, 0x70.
            data[8] = (byte)(ViewModel.Scene0.Value >> 8);
            data[9] = (byte)ViewModel.Scene0.Value;
            #endregion Scene0

            #region Scene 1
            // Scene n occupies data[8 + 2n] and data[9 + 2n]; Scene1 therefore uses indexes 10 and
            // 11.
            data[10] = (byte)(ViewModel.Scene1.Value >> 8);
            data[11] = (byte)ViewModel.Scene1.Value;
            #endregion Scene 1

            #region Scene 2
            data[12] = (byte)(ViewModel.Scene2.Value >> 8);
            data[13] = (byte)ViewModel.Scene2.Value;
            #endregion Scene 2

            #region Scene 3
            data[14] = (byte)(ViewModel.Scene3.Value >> 8);
            data[15] = (byte)ViewModel.Scene3.Value;
            #endregion Scene 3

            #region Scene 4
            data[16] = (byte)(ViewModel.Scene4.Value >> 8);
            data[17] = (byte)ViewModel.Scene4.Value;
            #endregion Scene 4

            #region Scene 5
            data[18] = (byte)(ViewModel.Scene5.Value >> 8);
            data[19] = (byte)ViewModel.Scene5.Value;
            #endregion Scene 5

            #region Scene 6
            data[20] = (byte)(ViewModel.Scene6.Value >> 8);
            data[21] = (byte)ViewModel.Scene6.Value;
            #endregion Scene 6

            #region Scene 7
            data[22] = (byte)(ViewModel.Scene7.Value >> 8);
            data[23] = (byte)ViewModel.Scene7.Value;
            #endregion Scene 7

            #region Scene 8
            data[24] = (byte)(ViewModel.Scene8.Value >> 8);
            data[25] = (byte)ViewModel.Scene8.Value;
            #endregion Scene 8

            #region Scene 9
            data[26] = (byte)(ViewModel.Scene9.Value >> 8);
            data[27] = (byte)ViewModel.Scene9.Value;
            #endregion Scene 9

            #region Scene 10
            // Scene10 follows the same rule: 8 + 2 * 10 = 28, so it uses bytes 28 and 29.
            data[28] = (byte)(ViewModel.Scene10.Value >> 8);
            data[29] = (byte)ViewModel.Scene10.Value;
            #endregion Scene 10

            #region Scene11
            data[30] = (byte)(ViewModel.Scene11.Value >> 8);
            data[31] = (byte)ViewModel.Scene11.Value;
            #endregion Scene 11

            #region Scene 12
            data[32] = (byte)(ViewModel.Scene12.Value >> 8);
            data[33] = (byte)ViewModel.Scene12.Value;
            #endregion Scene 12

            #region Scene13
            data[34] = (byte)(ViewModel.Scene13.Value >> 8);
            data[35] = (byte)ViewModel.Scene13.Value;
            #endregion Scene 13

            #region Scene14
            data[36] = (byte)(ViewModel.Scene14.Value >> 8);
            data[37] = (byte)ViewModel.Scene14.Value;
            #endregion Scene 14

            #region Scene15
            // Scene15 ends at index 39, the last two-byte slot before the single CCTStep byte.
            data[38] = (byte)(ViewModel.Scene15.Value >> 8);
            data[39] = (byte)ViewModel.Scene15.Value;
            #endregion Scene 15

            #region CCT_COOLEST
            // The CCT-related values take the first eight bytes, ahead of the scenes, even though
            // they are assigned after them in this method. A value of -1 would be sent as 0xFF,
            // 0xFF.
            data[0] = (byte)(ViewModel.CCTCoolest.Value >> 8);
            data[1] = (byte)(ViewModel.CCTCoolest.Value);
            #endregion CCT_COOLEST

            #region CCT_WARMEST
            data[2] = (byte)(ViewModel.CCTWarmest.Value >> 8);
            data[3] = (byte)(ViewModel.CCTWarmest.Value);
            #endregion CCT_WARMEST

            #region SYSTEM_FAILURE_CCT
            // SystemFailureCCT is assigned before PowerOnCCT here but lands at bytes 6-7, after
            // PowerOnCCT at 4-5.
            data[6] = (byte)(ViewModel.SystemFailureCCT.Value >> 8);
            data[7] = (byte)(ViewModel.SystemFailureCCT.Value);
            #endregion SYSTEM_FAILURE_CCT

            #region POWER_ON_CCT
            data[4] = (byte)(ViewModel.PowerOnCCT.Value >> 8);
            data[5] = (byte)(ViewModel.PowerOnCCT.Value);
            #endregion POWER_ON_CCT

            #region CCT_STEP
            // CCTStep is the only one-byte field, and only its low 8 bits are sent. A value of 25
            // gives 0x19, while 300 (0x12C) gives 0x2C.
            data[40] = (byte)ViewModel.CCTStep.Value;
            // Queuing happens only after every byte is set, so the lambda refers to the finished
            // buffer. The base helper runs it under the same Values name used by
            // ReadConfiguration.
            base.ExecuteReadWriteFunction(() => daliScript.QueueNodeValues(data, WriteNode), FeatureSet.Dali209.Values);
            #endregion CCT_STEP
        }
        /// <summary>
        /// Copies the script's tables into TempViewModel, not Model, when featureName equals
        /// FeatureSet.Dali209.Values; any other name is ignored. Unlike SetFeatureData, events are
        /// not suspended here, so the 21 assignments reach the temporary model one at a time.
        /// </summary>
        public override void HandleFeatureDataReceived(string featureName)
        {
            if (featureName == FeatureSet.Dali209.Values)
            {
                #region PowerOnCCT
                // GetData returns the table for one key. Field<int> then reads row 0's column of
                // the same name. It throws if the table has no row 0, if the cell is DBNull, or if
                // the cell is not an Int32.
                System.Data.DataTable powerOnCCTDataTable = base.Script.GetData(FeatureSet.Dali209.PowerOnCCTDali209);
                TempViewModel.PowerOnCCT.Value = powerOnCCTDataTable.Rows[0].Field<int>(FeatureSet.Dali209.PowerOnCCTDali209);
                #endregion PowerOnCCT

                #region SystemFailureCCT
                // Every value is read independently from its own table. If one lookup throws, the
                // values assigned before it stay in TempViewModel and the rest are left as they
                // were.
                System.Data.DataTable sysFailureCCTDataTable = base.Script.GetData(FeatureSet.Dali209.SystemFailureCCT);
                TempViewModel.SystemFailureCCT.Value = sysFailureCCTDataTable.Rows[0].Field<int>(FeatureSet.Dali209.SystemFailureCCT);
                #endregion SystemFailureCCT

                #region CCTWarmest
                System.Data.DataTable warmestCCTDataTable = base.Script.GetData(FeatureSet.Dali209.CCTWarmest);
                TempViewModel.CCTWarmest.Value = warmestCCTDataTable.Rows[0].Field<int>(FeatureSet.Dali209.CCTWarmest);
                #endregion CCTWarmest

                #region CCTCoolest
                System.Data.DataTable coolestCCTDataTable = base.Script.GetData(FeatureSet.Dali209.CCTCoolest);
                TempViewModel.CCTCoolest.Value = coolestCCTDataTable.Rows[0].Field<int>(FeatureSet.Dali209.CCTCoolest);
                #endregion CCTCoolest

                #region CCT_Step
                System.Data.DataTable cctStepDataTable = base.Script.GetData(FeatureSet.Dali209.CCTStep);
                // No range check is applied to CCTStep or to any other value read here.
                TempViewModel.CCTStep.Value = cctStepDataTable.Rows[0].Field<int>(FeatureSet.Dali209.CCTStep);
                #endregion CCT_Step

                #region Scene 0
                {
                    // Each scene sits in its own brace block so the local name dataTable can be
                    // reused sixteen times without a naming clash.
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene0Dali209);
                    TempViewModel.Scene0.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene0Dali209);
                }
                #endregion Scene 0

                #region Scene 1
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene1Dali209);
                    TempViewModel.Scene1.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene1Dali209);
                }
                #endregion Scene 1

                #region Scene 2
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene2Dali209);
                    TempViewModel.Scene2.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene2Dali209);
                }
                #endregion Scene 2

                #region Scene 3
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene3Dali209);
                    TempViewModel.Scene3.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene3Dali209);
                }
                #endregion Scene 3

                #region Scene 4
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene4Dali209);
                    TempViewModel.Scene4.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene4Dali209);
                }
                #endregion Scene 4

                #region Scene 5
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene5Dali209);
                    TempViewModel.Scene5.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene5Dali209);
                }
                #endregion Scene 5

                #region Scene 6
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene6Dali209);
                    TempViewModel.Scene6.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene6Dali209);
                }
                #endregion Scene 6

                #region Scene 7
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene7Dali209);
                    TempViewModel.Scene7.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene7Dali209);
                }
                #endregion Scene 7

                #region Scene 8
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene8Dali209);
                    TempViewModel.Scene8.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene8Dali209);
                }
                #endregion Scene8

                #region Scene 9
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene9Dali209);
                    TempViewModel.Scene9.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene9Dali209);
                }
                #endregion Scene 9

                #region Scene 10
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene10Dali209);
                    // Scene10 is read with its own key and column name, exactly like the other
                    // scenes; copying a block without updating both names would read the wrong
                    // setting.
                    TempViewModel.Scene10.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene10Dali209);
                }
                #endregion Scene 10

                #region Scene 11
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene11Dali209);
                    TempViewModel.Scene11.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene11Dali209);
                }
                #endregion Scene 11

                #region Scene 12
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene12Dali209);
                    TempViewModel.Scene12.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene12Dali209);
                }
                #endregion Scene 12

                #region Scene 13
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene13Dali209);
                    TempViewModel.Scene13.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene13Dali209);
                }
                #endregion Scene 13

                #region Scene 14
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene14Dali209);
                    TempViewModel.Scene14.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene14Dali209);
                }
                #endregion Scene 14

                #region Scene 15
                {
                    System.Data.DataTable dataTable = base.Script.GetData(FeatureSet.Dali209.Scene15Dali209);
                    // This is the last assignment. Nothing later in this method validates
                    // TempViewModel or copies it into Model.
                    TempViewModel.Scene15.Value = dataTable.Rows[0].Field<int>(FeatureSet.Dali209.Scene15Dali209);
                }
                #endregion Scene 15

            }
        }
        /// <summary>
        /// Returns true only when every one of the 21 required keys is present in data.ItemData.
        /// Extra keys are ignored and order does not matter. All stops at the first missing key. An
        /// empty list would make All return true, so removing names here weakens the guard
        /// SetFeatureData relies on.
        /// </summary>
        private static bool CheckData(FeatureData data)
        {
            // This list must match the keys SetFeatureData indexes and GetFeatureData writes: the
            // 16 scene constants plus CCTCoolest, CCTWarmest, PowerOnCCTDali209, SystemFailureCCT
            // and CCTStep.
            string[] dataItemStrings = new string[]
            {
        FeatureSet.Dali209.CCTCoolest,
        FeatureSet.Dali209.CCTWarmest,
        FeatureSet.Dali209.PowerOnCCTDali209,
        FeatureSet.Dali209.SystemFailureCCT,
        FeatureSet.Dali209.Scene0Dali209,
        FeatureSet.Dali209.Scene1Dali209,
        FeatureSet.Dali209.Scene2Dali209,
        FeatureSet.Dali209.Scene3Dali209,
        FeatureSet.Dali209.Scene4Dali209,
        FeatureSet.Dali209.Scene5Dali209,
        FeatureSet.Dali209.Scene6Dali209,
        FeatureSet.Dali209.Scene7Dali209,
        FeatureSet.Dali209.Scene8Dali209,
        FeatureSet.Dali209.Scene9Dali209,
        FeatureSet.Dali209.Scene10Dali209,
        FeatureSet.Dali209.Scene11Dali209,
        FeatureSet.Dali209.Scene12Dali209,
        FeatureSet.Dali209.Scene13Dali209,
        FeatureSet.Dali209.Scene14Dali209,
        FeatureSet.Dali209.Scene15Dali209,
        FeatureSet.Dali209.CCTStep
            };
            // ContainsKey is passed as a method group, so data.ItemData is evaluated once and each
            // name is checked against that same collection.
            return dataItemStrings.All(data.ItemData.ContainsKey);
        }
    }
}
