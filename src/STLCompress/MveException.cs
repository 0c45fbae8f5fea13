/*
 * An exception that records the type of the component that raised it. Constructors taking an
 * object store source.GetType(), and those taking a Type store the type directly.
 */
using System;

namespace STLCompress {
    public class MveException : Exception {

        public Type SourceType { get; private set; }

        public MveException(Type source, string message, Exception innerException)
            : base(message, innerException) {
            SourceType = source;
        }

        public MveException(Type source, string message)
            : this(source, message, null) {
        }

        /// <summary>
        /// source must be non-null here, because GetType is called on it.
        /// </summary>
        public MveException(object source, string message, Exception innerException)
            : base(message, innerException) {
            SourceType = source.GetType();
        }

        public MveException(object source, string message)
            : this(source, message, null) {
        }
    }
}
