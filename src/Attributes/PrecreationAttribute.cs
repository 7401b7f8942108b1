/*
 * Marks classes that CreateAllWithPrecreationAttribute creates before the plugin runs.
 */
using System;

namespace Plugin.Sdk.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PrecreationAttribute : Attribute
    {
    }
}
