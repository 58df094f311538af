// Stand-in for Sirenix Odin Inspector's attributes (FoldoutGroup, LabelText, LabelWidth, Title): inspector decoration only, they do nothing here.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute { public FoldoutGroupAttribute(string groupName) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelTextAttribute : Attribute { public LabelTextAttribute(string text) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelWidthAttribute : Attribute { public LabelWidthAttribute(float width) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class TitleAttribute : Attribute { public TitleAttribute(string title) { } }
}
