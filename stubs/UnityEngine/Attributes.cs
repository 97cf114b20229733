// Stand-in for the Unity engine (UnityEngine): the attributes the game puts on its classes and fields.
// They only mark; RequireComponent is also honoured by AddComponent, which adds the required
// component first, as Unity does.
using System;

namespace UnityEngine {
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute { }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class HideInInspector : Attribute { }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class HeaderAttribute : Attribute {
    public readonly string header;
    public HeaderAttribute(string header) { this.header = header; }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class TooltipAttribute : Attribute {
    public readonly string tooltip;
    public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute {
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CreateAssetMenuAttribute : Attribute {
    public string menuName { get; set; }
  }
}

namespace UnityEngine.Serialization {
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
  public sealed class FormerlySerializedAsAttribute : Attribute {
    public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
    public string oldName { get; }
  }
}
