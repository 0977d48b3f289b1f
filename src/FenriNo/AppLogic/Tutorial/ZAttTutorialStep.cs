/*
 * Marks a tutorial step class with its index, which ZJobBaseTutorialStep's constructor reads.
 */
using System;

namespace FenriNo.AppLogic.Tutorial
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ZAttTutorialStep : Attribute
    {
        public int index { get; set; }
    }
}
