/*
 * Returns what default(T) would give for a runtime type: 0 for int, null for any reference type.
 */
using System;

namespace IO.WebServer.Helpers
{
    // ReSharper disable once InconsistentNaming
    public static class Type
    {
        public static object GetDefaultValue(System.Type pType)
        {
            return pType.IsValueType ? Activator.CreateInstance(pType) : null;
        }
    }
}
