/*
 * Method attribute holding an integer pipeline priority in value.
 */
using System;

namespace FenriNo.Gameplay.Logic.Pipeline.Core
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ZGpAttPipelinePriority : Attribute
    {
        public int value { get; set; }
    }
}
