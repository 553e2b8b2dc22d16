/*
 * Defines exceptions for a C++ module that fails to load: ModuleLoadException carries a message
 * and inner exception, and ModuleLoadExceptionHandlerException adds a nested exception raised
 * while the first was being handled. The nested one survives serialization through a
 * NestedException entry that GetObjectData writes and the serialization constructor reads back,
 * and ToString prints both.
 */
using System;
using System.Runtime.Serialization;

namespace d
{



    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ModuleLoadException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        public ModuleLoadException(string message)
            : base(message)
        {
        }
    }



    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Placeholders: {0} exception type, {1} message, {2} inner (primary) exception, {3} nested
        /// exception.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private System.Exception nestedEx;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the name GetObjectData stores.
            NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public System.Exception NestedException
        {
            get
            {
                return nestedEx;
            }
            set
            {
                nestedEx = value;
            }
        }

        public override string ToString()
        {
            // Null message, inner or nested exceptions print as empty sections rather than
            // failing.
            string innerText;
            if (InnerException != null)
            {
                innerText = InnerException.ToString();
            }
            else
            {
                innerText = string.Empty;
            }
            string nestedText;
            if (NestedException != null)
            {
                nestedText = NestedException.ToString();
            }
            else
            {
                nestedText = string.Empty;
            }
            return string.Format(formatString, new object[4]
			{
				GetType(),
				(Message != null) ? Message : string.Empty,
				innerText,
				nestedText
			});
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", NestedException, typeof(System.Exception));
        }
    }
}
