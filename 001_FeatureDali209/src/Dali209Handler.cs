/*
 * Reads a node's 41-byte block from memory bank 25621, starting at address 4, and splits the reply
 * into feature tables: twenty 16-bit high-byte-first values and one single-byte step count.
 * ApplyNode starts the read, and HandleValuesReply decodes the reply and hands each value to a
 * Record method, which stores it as an int row in the FeatureData table under its key.
 * ApplyNodeValues writes a byte array back to the same bank and start address, placing the write
 * between an unlock and a lock of that bank.
 */
using System;
using System.Collections.Generic;
using NetworkLayout;
using CommLayer;
using Utility;
using CommLayerInterface;

class Dali209Handler : LightingFeatureScript
{
    #region Constructor
    public Dali209Handler(ICommunicationManager commManager) : base(commManager) { }
    #endregion

    #region Property
    private const ushort FEATURE_MB = 25621;
    private const byte FIRST_ADDRESS = 4;
    /// <summary>
    /// The 41 bytes are four single values of 2 bytes each (8), sixteen scene values of 2 bytes
    /// each (32) and one step byte: 8 + 32 + 1 = 41.
    /// </summary>
    private const byte NUMBER_OF_BYTES = 41;
    #endregion

    #region Helper
    /// <summary>
    /// Only FEATURE_MB is listed, because both the read and the write address that single bank.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>() { FEATURE_MB };
    }

    protected override void ApplyNode(NetworkNode node)
    {
        // Reads NUMBER_OF_BYTES bytes starting at FIRST_ADDRESS, and the reply is handled by
        // HandleValuesReply.
        ReadMemoryBank(FEATURE_MB, FIRST_ADDRESS, NUMBER_OF_BYTES, HandleValuesReply, node);
    }

    /// <summary>
    /// The array is written as given from FIRST_ADDRESS with no length check here, so it matches
    /// the reply layout only if the caller builds it in that order.
    /// </summary>
    protected override void ApplyNodeValues(byte[] values, NetworkNode node)
    {
        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, FIRST_ADDRESS, values, node);
        LockMemoryBank(FEATURE_MB, node);
    }

    /// <summary>
    /// Each value is built from a pair of bytes, high byte first. For example, bytes 0x10 and 0x68
    /// give 0x1068 = 4200. Every call adds one row to its feature table, so a table gains one row
    /// per reply.
    /// </summary>
    void HandleValuesReply(CommunicationMessage message)
    {
        // The reply is indexed from 0: bytes 0-1 are coolest, 2-3 warmest, 4-5 power-on CCT, 6-7
        // system-failure CCT, 8-39 scenes and byte 40 the step count. A Data shorter than 41
        // entries fails at indexing.
        ushort value;

        value = Convert.ToUInt16(message.Data[0] << 8 | message.Data[1]);
        RecordCoolestValue(value);

        value = Convert.ToUInt16(message.Data[2] << 8 | message.Data[3]);
        RecordWarmestValue(value);

        value = Convert.ToUInt16(message.Data[4] << 8 | message.Data[5]);
        RecordFeatureData(value, FeatureSet.Dali209.PowerOnCCTDali209);

        value = Convert.ToUInt16(message.Data[6] << 8 | message.Data[7]);
        RecordFeatureData(value, FeatureSet.Dali209.SystemFailureCCT);

        value = Convert.ToUInt16(message.Data[8] << 8 | message.Data[9]);
        // Scene n sits at bytes 8 + 2n and 9 + 2n, so scene 0 uses bytes 8 and 9 and scene 15 uses
        // bytes 38 and 39.
        RecordSceneValue(value, FeatureSet.Dali209.Scene0Dali209);

        value = Convert.ToUInt16(message.Data[10] << 8 | message.Data[11]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene1Dali209);

        value = Convert.ToUInt16(message.Data[12] << 8 | message.Data[13]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene2Dali209);

        value = Convert.ToUInt16(message.Data[14] << 8 | message.Data[15]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene3Dali209);

        value = Convert.ToUInt16(message.Data[16] << 8 | message.Data[17]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene4Dali209);

        value = Convert.ToUInt16(message.Data[18] << 8 | message.Data[19]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene5Dali209);

        value = Convert.ToUInt16(message.Data[20] << 8 | message.Data[21]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene6Dali209);

        value = Convert.ToUInt16(message.Data[22] << 8 | message.Data[23]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene7Dali209);

        value = Convert.ToUInt16(message.Data[24] << 8 | message.Data[25]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene8Dali209);

        value = Convert.ToUInt16(message.Data[26] << 8 | message.Data[27]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene9Dali209);

        value = Convert.ToUInt16(message.Data[28] << 8 | message.Data[29]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene10Dali209);

        value = Convert.ToUInt16(message.Data[30] << 8 | message.Data[31]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene11Dali209);

        value = Convert.ToUInt16(message.Data[32] << 8 | message.Data[33]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene12Dali209);

        value = Convert.ToUInt16(message.Data[34] << 8 | message.Data[35]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene13Dali209);

        value = Convert.ToUInt16(message.Data[36] << 8 | message.Data[37]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene14Dali209);

        value = Convert.ToUInt16(message.Data[38] << 8 | message.Data[39]);
        RecordSceneValue(value, FeatureSet.Dali209.Scene15Dali209);

        // The step count is a single byte, stored without the pair combining.
        FeatureData[FeatureSet.Dali209.CCTStep].Rows.Add(message.Data[40]);
    }

    protected void RecordCoolestValue(ushort data)
    {
        // Every value, 0xFFFF ('not set') included, is stored unchanged.
        int var = data;
        FeatureData[FeatureSet.Dali209.CCTCoolest].Rows.Add(var);
    }

    /// <summary>
    /// Like the coolest value, this widens the ushort to int before adding it, so the table gets an
    /// int row. Any value from 0 to 65535 passes unchanged.
    /// </summary>
    protected void RecordWarmestValue(ushort data)
    {
        int var = data;
        FeatureData[FeatureSet.Dali209.CCTWarmest].Rows.Add(var);
    }

    /// <summary>
    /// RecordFeatureData and RecordSceneValue have the same body. The featureProperty string alone
    /// selects which FeatureData table receives the row.
    /// </summary>
    protected void RecordFeatureData(ushort data, string featureProperty)
    {
        int var = data;
        FeatureData[featureProperty].Rows.Add(var);
    }

    protected void RecordSceneValue(ushort data, string featureProperty)
    {
        int var = data;
        FeatureData[featureProperty].Rows.Add(var);
    }
    #endregion
}
