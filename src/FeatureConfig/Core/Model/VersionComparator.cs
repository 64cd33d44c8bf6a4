/*
 * Pairs a comparison operator with the app version that a setting's AppVersion filter compares
 * against.
 */
using System;
using FeatureConfig.Core.Enums;

namespace FeatureConfig.Core.Model
{
    public class VersionComparator
    {
        public VersionComparator(Comparator comparisonOperator, Version appVersion)
        {
            ComparisonOperator = comparisonOperator;
            AppVersion = appVersion;
        }

        public Comparator ComparisonOperator { get; set; }
        public Version AppVersion { get; set; }

        public static VersionComparator NotRequired()
        {
            return new VersionComparator(Comparator.NotComparable, new Version(0, 0, 0, 0));
        }
    }
}
