// Stand-in for the AdvancedInspector editor plug-in: its attributes are empty markers (they only
// change how the Unity editor shows fields) and HelpItem holds a message for the inspector.
using System;

namespace AdvancedInspector {
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class AdvancedInspectorAttribute : Attribute {}

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
  public class HelpAttribute : Attribute {
    public HelpAttribute(string methodName) {}
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class RangeValueAttribute : Attribute {
    public RangeValueAttribute(float min, float max) {}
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
