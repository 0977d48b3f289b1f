using System;

namespace FenriNo.AppLogic.Settings.Common
{
    /// <summary>
    /// Marks a static class whose key methods ZSettingsKey collects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ZAttSettingsKeyClassAttribute : Attribute
    {
    }
}
