/*
 * Marks a parameter that must not be null.
 */
using System;

namespace LANDETRO.SEP.Installation.UI.Helpers
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
