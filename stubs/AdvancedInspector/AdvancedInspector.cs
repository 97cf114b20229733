// Stand-in for the AdvancedInspector editor plug-in: its attributes are empty markers (they only
// change how the Unity editor shows fields) and HelpItem holds a message for the inspector.
using System;

namespace AdvancedInspector {
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class AdvancedInspectorAttribute : Attribute {
    public AdvancedInspectorAttribute() {}
    public AdvancedInspectorAttribute(bool inspectDefaultItems) {}
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true)]
  public class HelpAttribute : Attribute {
    public HelpAttribute(string methodName) {}
    public HelpAttribute(HelpType type, string message) {}
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
  public class InspectAttribute : Attribute {
    public int Priority { get; set; }
    public InspectAttribute() {}
    public InspectAttribute(string methodName) {}
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
  public class GroupAttribute : Attribute {
    public string Description { get; set; }
    public GroupAttribute(string name) {}
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property)]
  public class ExpandableAttribute : Attribute {
    public ExpandableAttribute() {}
    public ExpandableAttribute(bool expanded, bool expandable) {}
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class RangeValueAttribute : Attribute {
    public RangeValueAttribute(float min, float max) {}
  }

  public enum TextFieldType { Tag }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class TextFieldAttribute : Attribute {
    public TextFieldAttribute(TextFieldType type) {}
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class CollectionAttribute : Attribute {
    public CollectionAttribute(Type enumType) {}
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class ReadOnlyAttribute : Attribute {}

  /// <summary>A range the inspector edits with two handles.</summary>
  [Serializable]
  public struct RangeFloat {
    public float min, max;

    public RangeFloat(float min, float max) {
      this.min = min;
      this.max = max;
    }
  }

  public enum HelpType { None, Info, Warning, Error }

  public class HelpItem {
    public HelpType Type { get; }
    public string Message { get; }

    public HelpItem(HelpType type, string message) {
      Type = type;
      Message = message;
    }
  }
}
