// Stands in for Spine's [SpineAnimation] attribute, which marks a field holding an animation name.
using System;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
    }
}
