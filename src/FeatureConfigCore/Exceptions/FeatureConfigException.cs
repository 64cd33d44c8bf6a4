/*
 * Exception for feature-configuration failures, built from a message alone or from a message plus
 * an inner exception.
 */
using System;

namespace FeatureConfig.Core.Exceptions {
    public class FeatureConfigException : Exception {

        public FeatureConfigException(string message) : base(message) {

        }

        public FeatureConfigException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
