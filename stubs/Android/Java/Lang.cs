/* Stand-in for Mono.Android's Java.Lang.Object (the base of every bound Android type) and Java.Lang.Class. */
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class Class : Object
    {
        Class(Type type)
        {
            Type = type;
        }

        /// <summary>Stand-in only: the .NET type this class stands for.</summary>
        public Type Type { get; }

        public static Class FromType(Type type)
        {
            return new Class(type);
        }
    }
}
