// Stand-in for spine-unity's inspector attributes (SpineAnimation, SpineBone, SpineEvent,
// SpineSkin): they only mark string fields; the arguments are accepted and ignored.
using System;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
        public SpineAnimation(string a = "", string b = "", bool c = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineBone : Attribute
    {
        public SpineBone(string a = "", string b = "", bool c = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEvent : Attribute
    {
        public SpineEvent(string a = "", string b = "", bool c = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSkin : Attribute
    {
        public SpineSkin(string a = "", string b = "", bool c = true)
        {
        }
    }
}
