/*
 * Marks a field, such as an enum member, with one fixed string, read back through Value.
 */
using System;

namespace Dratavo.Common.Extensions
{
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
