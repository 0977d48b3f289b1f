using System;

namespace FenriNo.AppLogic.Settings.Common
{
    /// <summary>
    /// Marks a public static method (object[] args) returning the storage key of targetType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class ZAttSettingsKeyMethodAttribute : Attribute
    {
        public ZAttSettingsKeyMethodAttribute(Type targetType)
        {
            this.targetType = targetType;
        }

        public Type targetType { get; private set; }
    }
}
