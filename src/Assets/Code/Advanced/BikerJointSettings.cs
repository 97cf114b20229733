/*
 * Inspector-edited target angles per pose for a set of joints; setJointTarget applies one pose to
 * every listed joint.
 */
using System;
using AdvancedInspector;
using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.Advanced {
  [AdvancedInspector(true)]
  public class BikerJointSettings : MonoBehaviour {
    public JointSetting[] joints;
    public enum TargetType {
      NORMAL, FORWARD, BACK
    }
    [Serializable, Expandable]
    public class JointSetting {
      public JointMotorTarget joint;
      [Collection(typeof(TargetType))]
      public float[] targets;

      /// <summary>
      /// Shows the live joint angle, or 0 when either reference is missing.
      /// </summary>
      [Inspect, ReadOnly]
      float current {
        get {
          return (joint && joint.joint) 
            ? joint.joint.jointAngle 
            : 0;
        }
      }
    }

    public void setJointTarget(TargetType type) {
      foreach (var setting in joints) {
        // Indexes by the enum's ordinal, NORMAL 0, FORWARD 1, BACK 2, so each targets array needs
        // at least three entries.
        setting.joint.targetAngle = setting.targets[(int) type];
      }
    }
  }
}
