/*
 * Prepares feature data for a lighting feature script and schedules node reads and writes whose
 * actual work subclasses supply. The constructor registers twenty-one single-column integer tables
 * in the base class's feature data: CCTCoolest, CCTWarmest, PowerOnCCTDali209, SystemFailureCCT,
 * Scene0 to Scene15 and CCTStep. ClearFeatureData empties all of those tables and then queues a
 * read that calls ApplyNode. QueueNodeValues queues a write that calls ApplyNodeValues. Both reads
 * and writes go through the base class's QueueAction, which receives the node and a read or write
 * status.
 */
using System.Data;
using FeatureGenerics.Scripts;
using CommLayer;
using Utility;
using NetworkLayout;
using CommLayerInterface;

internal abstract class LightingFeatureScript : FeatureScript{
    /// <summary>
    /// Runs inside the read action that ClearFeatureData queues, with the node passed to that
    /// method; what it does is defined by each subclass.
    /// </summary>
    protected abstract void ApplyNode(NetworkNode node);

    
    /// <summary>
    /// Runs inside the write action that QueueNodeValues queues. The delegate holds the caller's
    /// array itself, not a copy, so changes made to the array before the action runs are what this
    /// method receives.
    /// </summary>
    protected abstract void ApplyNodeValues(byte[] values, NetworkNode node);
    /// <summary>
    /// The communication manager goes only to the base class. Each table takes the name of its
    /// setting, has one int column with that same name, and is stored under that name as its key,
    /// so a single string finds the table and its column.
    /// </summary>
    protected LightingFeatureScript(ICommunicationManager commManager) : base(commManager){
        System.Data.DataTable dataTable = new System.Data.DataTable(Utility.FeatureSet.Dali209.CCTCoolest);
        dataTable.Columns.Add(Utility.FeatureSet.Dali209.CCTCoolest, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.CCTCoolest, dataTable);
        System.Data.DataTable dataTable2 = new System.Data.DataTable(Utility.FeatureSet.Dali209.CCTWarmest);
        dataTable2.Columns.Add(Utility.FeatureSet.Dali209.CCTWarmest, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.CCTWarmest, dataTable2);
        System.Data.DataTable dataTable3 = new System.Data.DataTable(Utility.FeatureSet.Dali209.PowerOnCCTDali209);
        dataTable3.Columns.Add(Utility.FeatureSet.Dali209.PowerOnCCTDali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.PowerOnCCTDali209, dataTable3);
        System.Data.DataTable dataTable4 = new System.Data.DataTable(Utility.FeatureSet.Dali209.SystemFailureCCT);
        dataTable4.Columns.Add(Utility.FeatureSet.Dali209.SystemFailureCCT, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.SystemFailureCCT, dataTable4);
        // The sixteen scene tables, Scene0 to Scene15, are set up exactly like the four tables
        // before them.
        System.Data.DataTable dataTable5 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene0Dali209);
        dataTable5.Columns.Add(Utility.FeatureSet.Dali209.Scene0Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene0Dali209, dataTable5);
        System.Data.DataTable dataTable6 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene1Dali209);
        dataTable6.Columns.Add(Utility.FeatureSet.Dali209.Scene1Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene1Dali209, dataTable6);
        System.Data.DataTable dataTable7 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene2Dali209);
        dataTable7.Columns.Add(Utility.FeatureSet.Dali209.Scene2Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene2Dali209, dataTable7);
        System.Data.DataTable dataTable8 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene3Dali209);
        dataTable8.Columns.Add(Utility.FeatureSet.Dali209.Scene3Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene3Dali209, dataTable8);
        System.Data.DataTable dataTable9 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene4Dali209);
        dataTable9.Columns.Add(Utility.FeatureSet.Dali209.Scene4Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene4Dali209, dataTable9);
        System.Data.DataTable dataTable10 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene5Dali209);
        dataTable10.Columns.Add(Utility.FeatureSet.Dali209.Scene5Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene5Dali209, dataTable10);
        System.Data.DataTable dataTable11 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene6Dali209);
        dataTable11.Columns.Add(Utility.FeatureSet.Dali209.Scene6Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene6Dali209, dataTable11);
        System.Data.DataTable dataTable12 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene7Dali209);
        dataTable12.Columns.Add(Utility.FeatureSet.Dali209.Scene7Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene7Dali209, dataTable12);
        System.Data.DataTable dataTable13 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene8Dali209);
        dataTable13.Columns.Add(Utility.FeatureSet.Dali209.Scene8Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene8Dali209, dataTable13);
        System.Data.DataTable dataTable14 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene9Dali209);
        dataTable14.Columns.Add(Utility.FeatureSet.Dali209.Scene9Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene9Dali209, dataTable14);
        System.Data.DataTable dataTable15 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene10Dali209);
        dataTable15.Columns.Add(Utility.FeatureSet.Dali209.Scene10Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene10Dali209, dataTable15);
        System.Data.DataTable dataTable16 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene11Dali209);
        dataTable16.Columns.Add(Utility.FeatureSet.Dali209.Scene11Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene11Dali209, dataTable16);
        System.Data.DataTable dataTable17 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene12Dali209);
        dataTable17.Columns.Add(Utility.FeatureSet.Dali209.Scene12Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene12Dali209, dataTable17);
        System.Data.DataTable dataTable18 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene13Dali209);
        dataTable18.Columns.Add(Utility.FeatureSet.Dali209.Scene13Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene13Dali209, dataTable18);
        System.Data.DataTable dataTable19 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene14Dali209);
        dataTable19.Columns.Add(Utility.FeatureSet.Dali209.Scene14Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene14Dali209, dataTable19);
        System.Data.DataTable dataTable20 = new System.Data.DataTable(Utility.FeatureSet.Dali209.Scene15Dali209);
        dataTable20.Columns.Add(Utility.FeatureSet.Dali209.Scene15Dali209, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.Scene15Dali209, dataTable20);
        // CCTStep is the last of the twenty-one tables. ClearFeatureData clears each table
        // registered here, so a new setting added in this constructor also needs a Clear call in
        // that method.
        System.Data.DataTable dataTable21 = new System.Data.DataTable(Utility.FeatureSet.Dali209.CCTStep);
        dataTable21.Columns.Add(Utility.FeatureSet.Dali209.CCTStep, typeof(int));
        base.FeatureData.Add(Utility.FeatureSet.Dali209.CCTStep, dataTable21);
    }
    /// <summary>
    /// DataTable.Clear removes every row but keeps the column, so each table keeps its int column
    /// and can be filled again without being rebuilt. The node is not touched here; only the read
    /// that is queued at the end uses it.
    /// </summary>
    internal void ClearFeatureData(NetworkNode node){
        base.FeatureData[Utility.FeatureSet.Dali209.Scene0Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene1Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.CCTCoolest].Clear();
        // The Scene2 table is not cleared here. The reference is kept and the table is cleared
        // last, after all the other tables.
        System.Data.DataTable value = base.FeatureData[Utility.FeatureSet.Dali209.Scene2Dali209];
        base.FeatureData[Utility.FeatureSet.Dali209.Scene3Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene4Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene5Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene6Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene7Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene8Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene9Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene10Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene11Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene12Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene13Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene14Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.Scene15Dali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.PowerOnCCTDali209].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.CCTStep].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.CCTWarmest].Clear();
        base.FeatureData[Utility.FeatureSet.Dali209.SystemFailureCCT].Clear();
        // With this call, every registered table is empty before the read is queued.
        value.Clear();
        // The same Values name is queued for both reads and writes, so both cover the same
        // set of settings.
        string valuesFeatureName = Utility.FeatureSet.Dali209.Values;
        // The delegate captures node, so ApplyNode gets the node from this call when the queued
        // read runs. The feature tables are already empty at that point.
        base.QueueAction(delegate { ApplyNode(node); }, valuesFeatureName, CommLayerInterface.ReadWriteStatus.Read, node);
    }
    /// <summary>
    /// Unlike ClearFeatureData, this leaves all feature tables as they are and only schedules the
    /// write. Both the byte array and the node are passed through to ApplyNodeValues.
    /// </summary>
    internal void QueueNodeValues(byte[] values, NetworkNode node){
        string valuesFeatureName = Utility.FeatureSet.Dali209.Values;
        // The same Values feature name and QueueAction call as the read, with Write status, so the
        // two differ only in direction and in the subclass method they run.
        base.QueueAction(delegate { ApplyNodeValues(values, node); }, valuesFeatureName, CommLayerInterface.ReadWriteStatus.Write, node);
    }
}
