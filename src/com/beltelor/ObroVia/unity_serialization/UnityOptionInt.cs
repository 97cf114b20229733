/*
 * Concrete Serializable subclasses of UnityOption for common value types, because Unity does not
 * serialize open generic classes; they share a base that supplies the Description "Value" and add
 * no members of their own.
 */
using System;
using AdvancedInspector;
using UnityEngine;

namespace com.beltelor.ObroVia.unity_serialization {
  public abstract class UnityOptionGenericType<A> : UnityOption<A> {
    protected override Description description { get; } = new Description("Value");
  }
  
  [Serializable]
  public class UnityOptionInt : UnityOptionGenericType<int> {}
  [Serializable]
  public class UnityOptionFloat : UnityOptionGenericType<float> {}
  [Serializable]
  public class UnityOptionBool : UnityOptionGenericType<bool> {}
  [Serializable]
  public class UnityOptionVector2 : UnityOptionGenericType<Vector2> {}
  [Serializable]
  public class UnityOptionVector3 : UnityOptionGenericType<Vector3> {}
  [Serializable]
  public class UnityOptionVector4 : UnityOptionGenericType<Vector4> {}
  [Serializable]
  public class UnityOptionColor : UnityOptionGenericType<Color> {}
}
