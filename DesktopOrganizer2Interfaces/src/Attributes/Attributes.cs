using System;

namespace DesktopOrganizer2.Attributes
{
    // Markers without fields: Domain finds them with Contains(new XAttribute()), which compares
    // attributes by their field values.

    /// <summary>The event is skipped on Windows before 8.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class Windows10Attribute : Attribute
    {
    }

    /// <summary>Raising the event writes the event bus registrations to the log.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class DumpDDDRegistrationsToLogAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class DoNotDebugLogAttribute : Attribute
    {
    }

    /// <summary>The tab is offered in the Windows jump list.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JumplistAttribute : Attribute
    {
    }

    /// <summary>The tab is offered as a tile on the start page.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ShowTabInOverviewAttribute : Attribute
    {
    }

    /// <summary>Only one tab of this kind is open at a time.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SingularTabAttribute : Attribute
    {
    }
}
