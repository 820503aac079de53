/*
 * Declares the attribute types EasyEditor reads to lay out inspectors. Some are markers with no
 * data: layout begin/end, read-only, selectable, sprite, texture and path. Others carry data:
 * comments, tooltips, class groups, messages, visibility rules, image size and progress bar
 * limits. The layout, comment, tooltip, inspector, message and visibility attributes apply to
 * fields and methods. Those deriving from PropertyAttribute follow Unity's property drawer route
 * rather than being plain reflection attributes.
 */
using System;
using UnityEngine;

namespace EasyEditor
{
    /// <summary>
    /// The begin and end layout markers hold no fields, so only their presence on a member counts.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
    public class BeginHorizontalAttribute : Attribute
    {
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
    public class BeginVerticalAttribute : Attribute
    {
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
    public class CommentAttribute : Attribute
    {
        /// <summary>
        /// Starts empty, but the constructor always overwrites it, so passing null leaves it null.
        /// </summary>
        public string comment = string.Empty;

        public CommentAttribute(string comment)
        {
            this.comment = comment;
        }
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
    public class EETooltipAttribute : Attribute
    {
        public string tooltip = string.Empty;

        public EETooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
    public class EndHorizontalAttribute : Attribute
    {
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
    public class EndVerticalAttribute : Attribute
    {
    }

    public class EnumFlagAttribute : PropertyAttribute
    {
        /// <summary>
        /// Stays empty when the parameterless constructor is used.
        /// </summary>
        public string enumName = string.Empty;

        public EnumFlagAttribute()
        {
        }

        public EnumFlagAttribute(string name)
        {
            enumName = name;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class GroupsAttribute : Attribute
    {
        /// <summary>
        /// The constructor replaces this one-empty-string default with the params array; called
        /// with no arguments, params gives an empty array rather than the default.
        /// </summary>
        public string[] groups = new string[] { string.Empty };

        public GroupsAttribute(params string[] groupList)
        {
            groups = groupList;
        }
    }

    public class ImageAttribute : PropertyAttribute
    {
        /// <summary>
        /// size defaults to 0, and alignement defaults to Center.
        /// </summary>
        public float size;
        public ImageAlignement alignement = ImageAlignement.Center;
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
    public class InspectorAttribute : Attribute
    {
        /// <summary>
        /// Defaults are: not foldable, header shown, order 100, and empty strings for group,
        /// description and id; rendererType stays null.
        /// </summary>
        public bool foldable;
        public string rendererType;
        public string group = string.Empty;
        public string groupDescription = string.Empty;
        public bool displayHeader = true;
        public int order = 100;
        public string id = string.Empty;

        /// <summary>
        /// Builds a new instance on each get, so callers never share one default object.
        /// </summary>
        public static InspectorAttribute DefaultInspectorAttribute
        {
            get
            {
                return new InspectorAttribute();
            }
        }
    }

    /// <summary>
    /// The only attribute here with AllowMultiple true, so one member can carry several messages.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = true)]
    public class MessageAttribute : Attribute
    {
        public MessageType messageType;
        public object value;
        public string text = string.Empty;
        public string method = string.Empty;
        public string id = string.Empty;

        public MessageAttribute(string text)
        {
            this.text = text;
        }

        public MessageAttribute()
        {
        }
    }

    public class PathAttribute : PropertyAttribute
    {
    }

    public class ProgressBarAttribute : PropertyAttribute
    {
        /// <summary>
        /// Stays 1 when the parameterless constructor is used.
        /// </summary>
        public float max = 1f;

        public ProgressBarAttribute()
        {
        }

        public ProgressBarAttribute(float max)
        {
            this.max = max;
        }
    }

    public class ReadOnlyAttribute : PropertyAttribute
    {
    }

    /// <summary>
    /// Targets fields only, unlike the layout attributes, which also accept methods.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class SelectableAttribute : Attribute
    {
    }

    public class SpriteAttribute : PropertyAttribute
    {
    }

    public class TextureAttribute : PropertyAttribute
    {
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
    public class VisibilityAttribute : Attribute
    {
        /// <summary>
        /// Filled in one of two forms: an id with a value, or a method name. Whichever form is not
        /// used keeps its empty string, and value stays null.
        /// </summary>
        public object value;
        public string id = string.Empty;
        public string method = string.Empty;

        public VisibilityAttribute(string id, object value)
        {
            this.id = id;
            this.value = value;
        }

        public VisibilityAttribute(string method)
        {
            this.method = method;
        }

        public VisibilityAttribute()
        {
        }
    }
}
