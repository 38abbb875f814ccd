/*
 * Holds a node's DALI 209 values in named single-column integer tables and turns read and write
 * requests into queued actions. The constructor registers 21 tables in FeatureData. Each table is
 * stored under the same name that the table and its one column carry. ReadValues empties all of
 * those tables and then queues the subclass's ReadValuesData, whose result fills them again.
 * WriteValues queues the subclass's WriteValuesData with the caller's bytes, so any memory layout
 * is decided in the subclass, not here.
 */
namespace FeatureDali209
{
    using System.Data;

    using CommLayer;

    using FeatureGenerics.Scripts;

    using NetworkLayout;

    using Utility;

    using static Utility.FeatureSet;

    /// <summary>
    /// Abstract base: concrete subclasses decide where and how the bytes are read and written,
    /// while this class owns the tables and the queueing of both operations.
    /// </summary>
    internal abstract class Dali209Script : FeatureScript
    {
        /// <summary>
        /// Builds every table up front, so later lookups by key in ReadValues and in subclass
        /// handlers find an existing table. A key added here but not also cleared in ReadValues
        /// would keep rows from earlier reads.
        /// </summary>
        protected Dali209Script(ICommunicationManager commManager)
            : base(commManager)
        {
            // Each block follows the same pattern: the table name, the column name and the
            // FeatureData key are the same constant, and the one column is typed int, so a handler
            // adding a single value fills a whole row.
            var CCTCoolestData = new DataTable(FeatureSet.Dali209.CCTCoolest);
            CCTCoolestData.Columns.Add(FeatureSet.Dali209.CCTCoolest, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.CCTCoolest, CCTCoolestData);

            var CCTWarmestData = new DataTable(FeatureSet.Dali209.CCTWarmest);
            CCTWarmestData.Columns.Add(FeatureSet.Dali209.CCTWarmest, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.CCTWarmest, CCTWarmestData);

            var PowerOnCCTData = new DataTable(FeatureSet.Dali209.PowerOnCCTDali209);
            PowerOnCCTData.Columns.Add(FeatureSet.Dali209.PowerOnCCTDali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.PowerOnCCTDali209, PowerOnCCTData);

            var SystemFailureCCTData = new DataTable(FeatureSet.Dali209.SystemFailureCCT);
            SystemFailureCCTData.Columns.Add(FeatureSet.Dali209.SystemFailureCCT, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.SystemFailureCCT, SystemFailureCCTData);

            // The sixteen scene tables, Scene0 through Scene15, repeat the pattern; their order
            // here does not matter because every later access goes through the key.
            var Scene0Data = new DataTable(FeatureSet.Dali209.Scene0Dali209);
            Scene0Data.Columns.Add(FeatureSet.Dali209.Scene0Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene0Dali209, Scene0Data);

            var Scene1Data = new DataTable(FeatureSet.Dali209.Scene1Dali209);
            Scene1Data.Columns.Add(FeatureSet.Dali209.Scene1Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene1Dali209, Scene1Data);

            var Scene2Data = new DataTable(FeatureSet.Dali209.Scene2Dali209);
            Scene2Data.Columns.Add(FeatureSet.Dali209.Scene2Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene2Dali209, Scene2Data);

            var Scene3Data = new DataTable(FeatureSet.Dali209.Scene3Dali209);
            Scene3Data.Columns.Add(FeatureSet.Dali209.Scene3Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene3Dali209, Scene3Data);

            var Scene4Data = new DataTable(FeatureSet.Dali209.Scene4Dali209);
            Scene4Data.Columns.Add(FeatureSet.Dali209.Scene4Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene4Dali209, Scene4Data);

            var Scene5Data = new DataTable(FeatureSet.Dali209.Scene5Dali209);
            Scene5Data.Columns.Add(FeatureSet.Dali209.Scene5Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene5Dali209, Scene5Data);

            var Scene6Data = new DataTable(FeatureSet.Dali209.Scene6Dali209);
            Scene6Data.Columns.Add(FeatureSet.Dali209.Scene6Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene6Dali209, Scene6Data);

            var Scene7Data = new DataTable(FeatureSet.Dali209.Scene7Dali209);
            Scene7Data.Columns.Add(FeatureSet.Dali209.Scene7Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene7Dali209, Scene7Data);

            var Scene8Data = new DataTable(FeatureSet.Dali209.Scene8Dali209);
            Scene8Data.Columns.Add(FeatureSet.Dali209.Scene8Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene8Dali209, Scene8Data);

            var Scene9Data = new DataTable(FeatureSet.Dali209.Scene9Dali209);
            Scene9Data.Columns.Add(FeatureSet.Dali209.Scene9Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene9Dali209, Scene9Data);

            var Scene10Data = new DataTable(FeatureSet.Dali209.Scene10Dali209);
            Scene10Data.Columns.Add(FeatureSet.Dali209.Scene10Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene10Dali209, Scene10Data);

            var Scene11Data = new DataTable(FeatureSet.Dali209.Scene11Dali209);
            Scene11Data.Columns.Add(FeatureSet.Dali209.Scene11Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene11Dali209, Scene11Data);

            var Scene12Data = new DataTable(FeatureSet.Dali209.Scene12Dali209);
            Scene12Data.Columns.Add(FeatureSet.Dali209.Scene12Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene12Dali209, Scene12Data);

            var Scene13Data = new DataTable(FeatureSet.Dali209.Scene13Dali209);
            Scene13Data.Columns.Add(FeatureSet.Dali209.Scene13Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene13Dali209, Scene13Data);

            var Scene14Data = new DataTable(FeatureSet.Dali209.Scene14Dali209);
            Scene14Data.Columns.Add(FeatureSet.Dali209.Scene14Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene14Dali209, Scene14Data);

            var Scene15Data = new DataTable(FeatureSet.Dali209.Scene15Dali209);
            Scene15Data.Columns.Add(FeatureSet.Dali209.Scene15Dali209, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.Scene15Dali209, Scene15Data);


            // CCTStep is registered last and also uses an int column, although the V1 handler
            // fills it from a single byte of the reply.
            var CCTStepData = new DataTable(FeatureSet.Dali209.CCTStep);
            CCTStepData.Columns.Add(FeatureSet.Dali209.CCTStep, typeof(int));
            this.FeatureData.Add(FeatureSet.Dali209.CCTStep, CCTStepData);
        }

        /// <summary>
        /// Implemented by subclasses to issue the actual read for node; ReadValues wraps it in a
        /// queued action rather than calling it directly.
        /// </summary>
        protected abstract void ReadValuesData(NetworkNode node);

        /// <summary>
        /// Implemented by subclasses to send values to node; WriteValues hands over the same array
        /// it received, so any rule about its length or byte order belongs to the subclass.
        /// </summary>
        protected abstract void WriteValuesData(byte[] values, NetworkNode node);

        /// <summary>
        /// Clears first and queues second, so anyone reading FeatureData between the two steps and
        /// the arrival of the reply may see empty tables.
        /// </summary>
        internal void ReadValues(NetworkNode node)
        {
            // Clearing drops old rows so that a handler adding one row per read leaves exactly one
            // current row instead of appending to the last result. Every key registered in the
            // constructor is cleared here.
            this.FeatureData[FeatureSet.Dali209.CCTCoolest].Clear();
            this.FeatureData[FeatureSet.Dali209.CCTWarmest].Clear();
            this.FeatureData[FeatureSet.Dali209.PowerOnCCTDali209].Clear();
            this.FeatureData[FeatureSet.Dali209.SystemFailureCCT].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene0Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene1Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene2Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene3Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene4Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene5Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene6Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene7Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene8Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene9Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene10Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene11Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene12Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene13Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene14Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.Scene15Dali209].Clear();
            this.FeatureData[FeatureSet.Dali209.CCTStep].Clear();
            // The lambda captures node, and the action is tagged with the Values property and a
            // Read status, which QueueAction receives together with the node.
            this.QueueAction(() => this.ReadValuesData(node), FeatureSet.Dali209.Values, CommLayerInterface.ReadWriteStatus.Read, node);
        }

        /// <summary>
        /// Nothing is cleared before a write, so the tables keep the last read values until
        /// ReadValues runs again. The lambda captures the values array by reference, so changes
        /// made to it before the action runs change what WriteValuesData receives.
        /// </summary>
        internal void WriteValues(byte[] values, NetworkNode node)
            => this.QueueAction(() => this.WriteValuesData(values, node), FeatureSet.Dali209.Values, CommLayerInterface.ReadWriteStatus.Write, node);
    }
}
