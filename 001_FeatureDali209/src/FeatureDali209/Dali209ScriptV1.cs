/*
 * Reads and writes the DALI 209 values as one block in a single memory bank of a node, and unpacks
 * a read block into the base class's tables. ReadValuesData asks for NUMBER_OF_BYTES bytes from
 * FIRST_ADDRESS and hands the reply to HandleValuesData. That handler decodes twenty big-endian
 * 16-bit values and one trailing byte, adding one row to each table. WriteValuesData unlocks the
 * bank, writes the caller's bytes at the same start address and locks the bank again.
 * UsedMemoryBanks reports that single bank.
 */
namespace FeatureDali209
{
    using System;
    using System.Collections.Generic;
    using System.Timers;

    using CommLayer;

    using CommLayerInterface;

    using NetworkLayout;

    using Utility;

    using static Utility.FeatureSet;

    internal
        class Dali209ScriptV1 : Dali209Script
    {
        /// <summary>
        /// Bank number used by every read, write, unlock and lock in this class, and the only entry
        /// returned by UsedMemoryBanks.
        /// </summary>
        private const ushort FEATURE_MB = 0x1F00;

        private const byte FIRST_ADDRESS = 0x04;

        /// <summary>
        /// 0x29 is 41 bytes: twenty two-byte values in Data[0] to Data[39], plus the one-byte
        /// CCTStep at Data[40], which is the highest index HandleValuesData reads.
        /// </summary>
        private const byte NUMBER_OF_BYTES = 0x29;

        public Dali209ScriptV1(ICommunicationManager commManager)
            : base(commManager)
        {
        }

        /// <summary>
        /// Returns a new list on each call, so a caller changing it does not affect what later
        /// calls return.
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { FEATURE_MB };
        }

        protected override void ReadValuesData(NetworkNode node)
        {
            // HandleValuesData is passed as the callback that receives the reply message, and it
            // indexes the reply's Data up to position 40.
            this.ReadMemoryBank(FEATURE_MB, FIRST_ADDRESS, NUMBER_OF_BYTES, this.HandleValuesData, node);
        }

        protected override void WriteValuesData(byte[] values, NetworkNode node)
        {

            // The write is bracketed by unlocking and then locking the same bank for the given
            // node, and the caller's bytes are written as given, starting at FIRST_ADDRESS.
            this.UnlockMemoryBank(FEATURE_MB, node);
            this.WriteMemoryBank(FEATURE_MB, FIRST_ADDRESS, values, node);
            this.LockMemoryBank(FEATURE_MB, node);
        }

        private void HandleValuesData(CommunicationMessage message)
        {
            //CCT- Small
            ushort cctCoolest = Convert.ToUInt16((message.Data[0] << 8) | message.Data[1]);
            // Each value is two bytes, high byte first: Data[0] = 0x0F and Data[1] = 0xA0 give
            // 0x0FA0, which is 4000. Positions advance two bytes per value, so scene n sits at
            // Data[8 + 2n] and Data[9 + 2n]; scene 15 ends at Data[39].
            this.HandleMaskValueForCCTCoolest(cctCoolest);

            //CCT- Max
            ushort cctWarmest = Convert.ToUInt16((message.Data[2] << 8) | message.Data[3]);
            this.HandleMaskValueForCCTWarmest(cctWarmest);

            //DaliPowerOnCCT
            ushort powerOnCCT = Convert.ToUInt16((message.Data[4] << 8) | message.Data[5]);
            // Power-on and system-failure values share one helper that takes the table key, just
            // as the sixteen scenes below share HandleMaskValueForCCTScene.
            this.HandleMaskValueForPowerOnAndSystemFailureCCT(powerOnCCT, FeatureSet.Dali209.PowerOnCCTDali209);

            //DaliSystemFailureCCT
            ushort systemFailureCCT = Convert.ToUInt16((message.Data[6] << 8) | message.Data[7]);
            this.HandleMaskValueForPowerOnAndSystemFailureCCT(systemFailureCCT, FeatureSet.Dali209.SystemFailureCCT);

            //Scene0 DALI 209
            ushort scene0Dali209 = Convert.ToUInt16((message.Data[8] << 8) | message.Data[9]);
            this.HandleMaskValueForCCTScene(scene0Dali209, FeatureSet.Dali209.Scene0Dali209);

            //Scene1 DALI 209
            ushort scene1Dali209 = Convert.ToUInt16((message.Data[10] << 8) | message.Data[11]);
            this.HandleMaskValueForCCTScene(scene1Dali209, FeatureSet.Dali209.Scene1Dali209);

            //Scene2 DALI 209
            ushort scene2Dali209 = Convert.ToUInt16((message.Data[12] << 8) | message.Data[13]);
            this.HandleMaskValueForCCTScene(scene2Dali209, FeatureSet.Dali209.Scene2Dali209);

            //Scene3 DALI 209
            ushort scene3Dali209 = Convert.ToUInt16((message.Data[14] << 8) | message.Data[15]);
            this.HandleMaskValueForCCTScene(scene3Dali209, FeatureSet.Dali209.Scene3Dali209);

            //Scene4 DALI 209
            ushort scene4Dali209 = Convert.ToUInt16((message.Data[16] << 8) | message.Data[17]);
            this.HandleMaskValueForCCTScene(scene4Dali209, FeatureSet.Dali209.Scene4Dali209);

            //Scene5 DALI 209
            ushort scene5Dali209 = Convert.ToUInt16((message.Data[18] << 8) | message.Data[19]);
            this.HandleMaskValueForCCTScene(scene5Dali209, FeatureSet.Dali209.Scene5Dali209);

            //Scene6 DALI 209
            ushort scene6Dali209 = Convert.ToUInt16((message.Data[20] << 8) | message.Data[21]);
            this.HandleMaskValueForCCTScene(scene6Dali209, FeatureSet.Dali209.Scene6Dali209);

            //Scene7 DALI 209
            ushort scene7Dali209 = Convert.ToUInt16((message.Data[22] << 8) | message.Data[23]);
            this.HandleMaskValueForCCTScene(scene7Dali209, FeatureSet.Dali209.Scene7Dali209);

            //Scene8 DALI 209
            ushort scene8Dali209 = Convert.ToUInt16((message.Data[24] << 8) | message.Data[25]);
            this.HandleMaskValueForCCTScene(scene8Dali209, FeatureSet.Dali209.Scene8Dali209);

            //Scene9 DALI 209
            ushort scene9Dali209 = Convert.ToUInt16((message.Data[26] << 8) | message.Data[27]);
            this.HandleMaskValueForCCTScene(scene9Dali209, FeatureSet.Dali209.Scene9Dali209);

            //Scene10 DALI 209
            ushort scene10Dali209 = Convert.ToUInt16((message.Data[28] << 8) | message.Data[29]);
            this.HandleMaskValueForCCTScene(scene10Dali209, FeatureSet.Dali209.Scene10Dali209);

            //Scene11 DALI 209
            ushort scene11Dali209 = Convert.ToUInt16((message.Data[30] << 8) | message.Data[31]);
            this.HandleMaskValueForCCTScene(scene11Dali209, FeatureSet.Dali209.Scene11Dali209);

            //Scene12 DALI 209
            ushort scene12Dali209 = Convert.ToUInt16((message.Data[32] << 8) | message.Data[33]);
            this.HandleMaskValueForCCTScene(scene12Dali209, FeatureSet.Dali209.Scene12Dali209);

            //Scene13 DALI 209
            ushort scene13Dali209 = Convert.ToUInt16((message.Data[34] << 8) | message.Data[35]);
            this.HandleMaskValueForCCTScene(scene13Dali209, FeatureSet.Dali209.Scene13Dali209);

            //Scene14 DALI 209
            ushort scene14Dali209 = Convert.ToUInt16((message.Data[36] << 8) | message.Data[37]);
            this.HandleMaskValueForCCTScene(scene14Dali209, FeatureSet.Dali209.Scene14Dali209);

            //Scene15 DALI 209
            ushort scene15Dali209 = Convert.ToUInt16((message.Data[38] << 8) | message.Data[39]);
            this.HandleMaskValueForCCTScene(scene15Dali209, FeatureSet.Dali209.Scene15Dali209);

            // The final single byte, 0 to 255, is added as it comes, without the 0xFFFF case the
            // two-byte values go through.
            this.FeatureData[FeatureSet.Dali209.CCTStep].Rows.Add(message.Data[40]);
        }

        /// <summary>
        /// Stores one decoded value as an int row. 0xFFFF is kept as 65535, the value
        /// Dali209ValidationStrategy leaves unflagged when it falls outside the range.
        /// </summary>
        protected void HandleMaskValueForCCTCoolest(ushort data)
        {
            var result = (data == 0xFFFF) ? 65535 : (int)data;
            this.FeatureData[FeatureSet.Dali209.CCTCoolest].Rows.Add(result);
        }

        protected void HandleMaskValueForCCTWarmest(ushort data)
        {
            var result = (data == 0xFFFF) ? 65535 : (int)data;
            this.FeatureData[FeatureSet.Dali209.CCTWarmest].Rows.Add(result);
        }

        /// <summary>
        /// Same conversion as the two methods above, but it writes to whichever table
        /// featureProperty names, so the key must be one the constructor registered.
        /// </summary>
        protected void HandleMaskValueForPowerOnAndSystemFailureCCT(ushort data, string featureProperty) {
            var result = (data == 0xFFFF) ? 65535 : (int)data;
            this.FeatureData[featureProperty].Rows.Add(result);
        }

        /// <summary>
        /// Used for all sixteen scene keys. Like the other helpers it appends a row, relying on
        /// ReadValues having cleared the table first.
        /// </summary>
        protected void HandleMaskValueForCCTScene(ushort data, string featureProperty) {
            var result = (data == 0xFFFF) ? 65535 : (int)data;
            this.FeatureData[featureProperty].Rows.Add(result);
        }
    }
}
