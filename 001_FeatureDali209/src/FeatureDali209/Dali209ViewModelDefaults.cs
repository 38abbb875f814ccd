/*
 * Supplies a lookup of the DALI 20.9 configurations listed here as defaults. Each entry is keyed
 * by a Dali209Configs member's integer value and maps to that member's name. The table is rebuilt
 * on every read of the property.
 */
using System.Collections.Generic;

namespace FeatureDali209
{
    /// <summary>
    /// A class which holds defintion of homogenous DALI 20.9 configurations.
    /// </summary>
    public static class Dali209ViewModelDefaults
    {
        /// <summary>
        /// A table of default for some types of Dali 20.9 configurations
        /// </summary>
        public static Dictionary<int, string> DefaultConfigurations
        {
            // Nothing is cached, so each get builds a new dictionary and repeats all sixteen
            // insertions.
            get
            {
                Dictionary<int, string> defaultConfigurations = new Dictionary<int, string>();
                // The key is the enum's underlying number and the value is its ToString text.
                // Dictionary.Add throws ArgumentException if two listed members share a number, so
                // a new entry needs a distinct value.
                defaultConfigurations.Add((int)Dali209Configs.G280OPTIC52, Dali209Configs.G280OPTIC52.ToString());
                defaultConfigurations.Add((int)Dali209Configs.G280OPTIC54, Dali209Configs.G280OPTIC54.ToString());
                defaultConfigurations.Add((int)Dali209Configs.S280OPTIC59, Dali209Configs.S280OPTIC59.ToString());
                defaultConfigurations.Add((int)Dali209Configs.SL300OPTIC59, Dali209Configs.SL300OPTIC59.ToString());
                defaultConfigurations.Add((int)Dali209Configs.L500OPTIC58, Dali209Configs.L500OPTIC58.ToString());
                defaultConfigurations.Add((int)Dali209Configs.G160OPTIC49, Dali209Configs.G160OPTIC49.ToString());
                defaultConfigurations.Add((int)Dali209Configs.G160OPTIC51, Dali209Configs.G160OPTIC51.ToString());
                defaultConfigurations.Add((int)Dali209Configs.G200OPTIC50, Dali209Configs.G200OPTIC50.ToString());
                defaultConfigurations.Add((int)Dali209Configs.L240OPTIC53, Dali209Configs.L240OPTIC53.ToString());
                defaultConfigurations.Add((int)Dali209Configs.M200OPTIC57, Dali209Configs.M200OPTIC57.ToString());
                defaultConfigurations.Add((int)Dali209Configs.S225SHARP211, Dali209Configs.S225SHARP211.ToString());
                defaultConfigurations.Add((int)Dali209Configs.SL300SHARP212, Dali209Configs.SL300SHARP212.ToString());
                defaultConfigurations.Add((int)Dali209Configs.L500SHARP213, Dali209Configs.L500SHARP213.ToString());
                defaultConfigurations.Add((int)Dali209Configs.G280SHARP210, Dali209Configs.G280SHARP210.ToString());
                defaultConfigurations.Add((int)Dali209Configs.L240SHARP214, Dali209Configs.L240SHARP214.ToString());
                defaultConfigurations.Add((int)Dali209Configs.M200OPTIC56, Dali209Configs.M200OPTIC56.ToString());
                // The caller owns the returned dictionary, so edits to it do not change what later
                // reads return.
                return defaultConfigurations;
            }
        }
    }
}
