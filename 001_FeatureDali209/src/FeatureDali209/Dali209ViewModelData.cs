/*
 * Holds the settings for one feature as a dictionary of named integer parameters: four
 * colour-temperature values (coolest, warmest, power-on and system-failure), a step size, and
 * sixteen scene values. The public constructor first builds the dictionary, then fills in ranges
 * and starting values, and hooks validation and correction to Dali209ModelValidator. Typed
 * properties read from that dictionary by key. Cloning, copying and device comparison accept only
 * the same type. The two scene helpers report whether any scene parameter is modified and collect
 * the messages of those that are.
 */
namespace FeatureDali209
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FeatureGenerics.ViewModel;
    using FeatureGenerics.Validator.ViewModelValidator;
    using static Utility.FeatureSet;

    /// <summary>
    /// Feature view model with one Parameter&lt;int&gt; per setting, all stored in the inherited
    /// Parameters dictionary and keyed by Dali209 constants.
    /// </summary>
    public class Dali209ViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Builds a new model and sets HasEnabled to false. The dictionary must exist before
        /// InitializeDefaultValues runs, because the default setters go through the typed
        /// properties, which index Parameters.
        /// </summary>
        public Dali209ViewModelData(string featureId, string readableName, int featureVersion = 1, 
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            this.HasEnabled = false;
            // Validation and correction are routed to the static Dali209ModelValidator methods
            // through the base class delegate fields.
            this.ValidateModelDelegate = new ValidateModel(Dali209ModelValidator.ValidateModel);
            this.CorrectModelDelegate = new CorrectModel(Dali209ModelValidator.CorrectModel);
            // Swapping these two calls would make the first property access in
            // InitializeDefaultValues fail with a KeyNotFoundException, or fail on a null
            // Parameters.
            this.InitializeParameterDictionary();
            this.InitializeDefaultValues();
        }

        /// <summary>
        /// Copy constructor used only by Clone. It sets the same delegates and builds a new
        /// dictionary of new Parameter objects, so the clone does not share the source's dictionary
        /// instance. Unlike the public constructor, it leaves HasEnabled alone and skips
        /// InitializeDefaultValues. Whatever state the clone holds after the dictionary is built
        /// comes from base.Copy.
        /// </summary>
        private Dali209ViewModelData(Dali209ViewModelData model)
            : base(
                model.FeatureId,  
                model.ReadableName, 
                model.FeatureVersion, 
                model.FeatureIdExtension)
        {
            this.ValidateModelDelegate = new ValidateModel(Dali209ModelValidator.ValidateModel);
            this.CorrectModelDelegate = new CorrectModel(Dali209ModelValidator.CorrectModel);
            this.InitializeParameterDictionary();
            // Runs after InitializeParameterDictionary so that the clone already has its full set
            // of keys when the source is passed in.
            base.Copy(model);
        }

        /// <summary>
        /// Each property looks up its key on every access and casts the result. A missing key
        /// throws KeyNotFoundException, and an entry that is not a Parameter&lt;int&gt; throws
        /// InvalidCastException. This property reads the entry stored under PowerOnCCTDali209.
        /// </summary>
        public Parameter<int> PowerOnCCT => (Parameter<int>)Parameters[Dali209.PowerOnCCTDali209];

        public Parameter<int> SystemFailureCCT => (Parameter<int>)Parameters[Dali209.SystemFailureCCT];    

        public Parameter<int> CCTCoolest => (Parameter<int>)Parameters[Dali209.CCTCoolest];

        public Parameter<int> CCTWarmest => (Parameter<int>)Parameters[Dali209.CCTWarmest];

        public Parameter<int> CCTStep => (Parameter<int>)Parameters[Dali209.CCTStep];

        /// <summary>
        /// Scene0 to Scene15 map one to one onto the Scene0Dali209 to Scene15Dali209 keys.
        /// </summary>
        public Parameter<int> Scene0 => (Parameter<int>)Parameters[Dali209.Scene0Dali209];

        public Parameter<int> Scene1 => (Parameter<int>)Parameters[Dali209.Scene1Dali209];

        public Parameter<int> Scene2 => (Parameter<int>)Parameters[Dali209.Scene2Dali209];

        public Parameter<int> Scene3 => (Parameter<int>)Parameters[Dali209.Scene3Dali209];

        public Parameter<int> Scene4 => (Parameter<int>)Parameters[Dali209.Scene4Dali209];

        public Parameter<int> Scene5 => (Parameter<int>)Parameters[Dali209.Scene5Dali209];

        public Parameter<int> Scene6 => (Parameter<int>)Parameters[Dali209.Scene6Dali209];

        public Parameter<int> Scene7 => (Parameter<int>)Parameters[Dali209.Scene7Dali209];

        public Parameter<int> Scene8 => (Parameter<int>)Parameters[Dali209.Scene8Dali209];

        public Parameter<int> Scene9 => (Parameter<int>)Parameters[Dali209.Scene9Dali209];

        public Parameter<int> Scene10 => (Parameter<int>)Parameters[Dali209.Scene10Dali209];

        public Parameter<int> Scene11 => (Parameter<int>)Parameters[Dali209.Scene11Dali209];

        public Parameter<int> Scene12 => (Parameter<int>)Parameters[Dali209.Scene12Dali209];

        public Parameter<int> Scene13 => (Parameter<int>)Parameters[Dali209.Scene13Dali209];

        public Parameter<int> Scene14 => (Parameter<int>)Parameters[Dali209.Scene14Dali209];

        public Parameter<int> Scene15 => (Parameter<int>)Parameters[Dali209.Scene15Dali209];

        /// <summary>
        /// Returns Modified as soon as any parameter whose Name contains "Scene" has status
        /// Modified, and None otherwise, including when no scene is modified at all.
        /// </summary>
        public ParameterStatus SceneParameterStatus()
        {
            // Selection uses a case-sensitive substring test on Name, so any other parameter whose
            // name contains "Scene" would also count.
            var containsScene = this.Parameters.Where(keyValuePair => keyValuePair.Value.Name.Contains("Scene")).Any(keyValuePair => keyValuePair.Value.Status == ParameterStatus.Modified);
            return containsScene ? ParameterStatus.Modified : ParameterStatus.None;
        }

        /// <summary>
        /// Joins the StatusMessage of every modified scene parameter in dictionary enumeration
        /// order. It uses the same "Scene" name filter as SceneParameterStatus.
        /// </summary>
        public string SceneStatusMessage()
        {
            var modifiedScenes = this.Parameters
                .Where(keyValuePair => keyValuePair.Value.Name.Contains("Scene"))
                .Where(keyValuePair => keyValuePair.Value.Status == ParameterStatus.Modified);

            // Each message is prefixed with a newline, so the result begins with one. For example,
            // messages "A" and "B" give NewLine + "A" + NewLine + "B". With no modified scenes,
            // the seed string.Empty is returned.
            return modifiedScenes.Aggregate(
                string.Empty, (current, keyValuePair) => current + Environment.NewLine + keyValuePair.Value.StatusMessage);
        }

        /// <summary>
        /// Delegates to the private copy constructor, which gives the clone its own dictionary.
        /// </summary>
        public override object Clone()
        {
            return new Dali209ViewModelData(this);
        }

        /// <summary>
        /// Accepts only another Dali209ViewModelData. After the copy, listeners are notified
        /// through InvokeViewModelChanged(false).
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            var modelTyped = model as Dali209ViewModelData;

            // Null also lands here, because the 'as' cast gives null. Both a null model and a
            // model of another feature type throw ArgumentException before any state changes.
            if (modelTyped == null)
            {
                throw new ArgumentException(Strings.DataModelDifferentType);
            }

            base.Copy(model);
            // The notification comes after base.Copy, so handlers see the copied values.
            this.InvokeViewModelChanged(false);
        }
        
        /// <summary>
        /// Compares only against the same model type. For any other type, or for null, the result
        /// is false without calling the base comparison.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var otherTyped = other as Dali209ViewModelData;
            return otherTyped == null ? false : base.EqualsWithParams(otherTyped, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Sealed because both constructors call it, so a derived class cannot replace it while
        /// construction is still under way. It replaces any existing dictionary with 21 new
        /// entries: four CCT values, sixteen scenes and CCTStep.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Keys must be distinct. The collection initializer calls Add, which throws
            // ArgumentException on a duplicate key. Every entry except CCTStep is built with the
            // arguments false, ushort.MaxValue (65535), false. CCTStep passes true as its third
            // argument.
            this.Parameters = new Dictionary<string, Parameter>
            {
                {
                    Dali209.CCTCoolest,
                    new Parameter<int>(Dali209.CCTCoolest, Strings.CCTCoolestLabel,  false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.CCTWarmest,
                    new Parameter<int>(Dali209.CCTWarmest, Strings.CCTWarmestLabel, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.PowerOnCCTDali209,
                    new Parameter<int>(Dali209.PowerOnCCTDali209, Strings.PowerOnCCTLabel, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.SystemFailureCCT,
                    new Parameter<int>(Dali209.SystemFailureCCT, Strings.SystemFailureCCTLabel, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene0Dali209,
                    new Parameter<int>(Dali209.Scene0Dali209, Strings.Scene0Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene1Dali209,
                    new Parameter<int>(Dali209.Scene1Dali209, Strings.Scene1Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene2Dali209,
                    new Parameter<int>(Dali209.Scene2Dali209, Strings.Scene2Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene3Dali209,
                    new Parameter<int>(Dali209.Scene3Dali209, Strings.Scene3Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene4Dali209,
                    new Parameter<int>(Dali209.Scene4Dali209, Strings.Scene4Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene5Dali209,
                    new Parameter<int>(Dali209.Scene5Dali209, Strings.Scene5Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene6Dali209,
                    new Parameter<int>(Dali209.Scene6Dali209, Strings.Scene6Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene7Dali209,
                    new Parameter<int>(Dali209.Scene7Dali209, Strings.Scene7Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene8Dali209,
                    new Parameter<int>(Dali209.Scene8Dali209, Strings.Scene8Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene9Dali209,
                    new Parameter<int>(Dali209.Scene9Dali209, Strings.Scene9Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene10Dali209,
                    new Parameter<int>(Dali209.Scene10Dali209, Strings.Scene10Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene11Dali209,
                    new Parameter<int>(Dali209.Scene11Dali209, Strings.Scene11Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene12Dali209,
                    new Parameter<int>(Dali209.Scene12Dali209, Strings.Scene12Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene13Dali209,
                    new Parameter<int>(Dali209.Scene13Dali209, Strings.Scene13Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene14Dali209,
                    new Parameter<int>(Dali209.Scene14Dali209, Strings.Scene14Label, false,
                        ushort.MaxValue, false)
                },
                {
                    Dali209.Scene15Dali209,
                    new Parameter<int>(Dali209.Scene15Dali209, Strings.Scene15Label, false,
                        ushort.MaxValue, false)
                },                      
                { 
                    Dali209.CCTStep,
                    new Parameter<int>(Dali209.CCTStep, Strings.CCTStepLabel, true,
                        ushort.MaxValue, false)                  
                },
                 
            };

        }

        /// <summary>
        /// Sets Max, Min and Value on each of the 21 parameters exactly once. The order between
        /// parameters does not matter, because each group of three touches a separate object.
        /// </summary>
        private void InitializeDefaultValues()
        {
            // Each scene allows the full Int32 range and starts at 65535 (ushort.MaxValue). The
            // same pattern repeats for all sixteen scenes.
            this.Scene0.Max = Int32.MaxValue;
            this.Scene0.Min = Int32.MinValue;
            this.Scene0.Value = ushort.MaxValue;
            this.Scene9.Max = Int32.MaxValue;
            this.Scene9.Min = Int32.MinValue;
            this.Scene9.Value = ushort.MaxValue;
            this.Scene10.Max = Int32.MaxValue;
            this.Scene10.Min = Int32.MinValue;
            this.Scene10.Value = ushort.MaxValue;
            this.Scene6.Max = Int32.MaxValue;
            this.Scene6.Min = Int32.MinValue;
            this.Scene6.Value = ushort.MaxValue;
            // CCTStep is the only parameter with a narrow range, 1 to 48. It starts at the lower
            // bound, 1.
            this.CCTStep.Max = 48;
            this.CCTStep.Min = 1;
            this.CCTStep.Value = 1;
            this.Scene14.Max = Int32.MaxValue;
            this.Scene14.Min = Int32.MinValue;
            this.Scene14.Value = ushort.MaxValue;
            // PowerOnCCT, CCTWarmest and SystemFailureCCT keep the full Int32 range and start at
            // 0.
            this.PowerOnCCT.Max = Int32.MaxValue;
            this.PowerOnCCT.Min = Int32.MinValue;
            this.PowerOnCCT.Value = 0;
            this.Scene3.Max = Int32.MaxValue;
            this.Scene3.Min = Int32.MinValue;
            this.Scene3.Value = ushort.MaxValue;
            this.CCTWarmest.Max = Int32.MaxValue;
            this.CCTWarmest.Min = Int32.MinValue;
            this.CCTWarmest.Value = 0;
            // CCTCoolest keeps the full Int32 range and starts at Int32.MaxValue, the top of that
            // range.
            this.CCTCoolest.Max = Int32.MaxValue;
            this.CCTCoolest.Min = Int32.MinValue;
            this.CCTCoolest.Value = Int32.MaxValue;
            this.Scene8.Max = Int32.MaxValue;
            this.Scene8.Min = Int32.MinValue;
            this.Scene8.Value = ushort.MaxValue;
            this.Scene5.Max = Int32.MaxValue;
            this.Scene5.Min = Int32.MinValue;
            this.Scene5.Value = ushort.MaxValue;
            this.Scene12.Max = Int32.MaxValue;
            this.Scene12.Min = Int32.MinValue;
            this.Scene12.Value = ushort.MaxValue;
            this.Scene4.Max = Int32.MaxValue;
            this.Scene4.Min = Int32.MinValue;
            this.Scene4.Value = ushort.MaxValue;
            this.Scene1.Max = Int32.MaxValue;
            this.Scene1.Min = Int32.MinValue;
            this.Scene1.Value = ushort.MaxValue;
            // SystemFailureCCT starts at 0, like PowerOnCCT and CCTWarmest above.
            this.SystemFailureCCT.Max = Int32.MaxValue;
            this.SystemFailureCCT.Min = Int32.MinValue;
            this.SystemFailureCCT.Value = 0;
            this.Scene7.Max = Int32.MaxValue;
            this.Scene7.Min = Int32.MinValue;
            this.Scene7.Value = ushort.MaxValue;
            this.Scene15.Max = Int32.MaxValue;
            this.Scene15.Min = Int32.MinValue;
            this.Scene15.Value = ushort.MaxValue;
            this.Scene11.Max = Int32.MaxValue;
            this.Scene11.Min = Int32.MinValue;
            this.Scene11.Value = ushort.MaxValue;
            this.Scene2.Max = Int32.MaxValue;
            this.Scene2.Min = Int32.MinValue;
            this.Scene2.Value = ushort.MaxValue;
            // Scene13 is the last of the sixteen scenes set here. Together with the assignments
            // above, every entry created in InitializeParameterDictionary now has a range and a
            // starting value.
            this.Scene13.Max = Int32.MaxValue;
            this.Scene13.Min = Int32.MinValue;
            this.Scene13.Value = ushort.MaxValue;
        }
    }
}
