/*
 * Method-only attribute that records a target Type, set only by the constructor and read back
 * through targetType.
 */
using System;

namespace FenriNo.Settings.Store
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ZAttSettingsKey : Attribute
    {
        public ZAttSettingsKey(Type targetType)
        {
            this.targetType = targetType;
        }

        public Type targetType { get; private set; }
    }
}
