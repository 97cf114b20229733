using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils
{
  public class BridgeGenerator : MonoBehaviour {
    public int segments;
    public Transform startPoint;
    public Transform endPoint;
    public Rigidbody2D body;
    /// <summary>
    /// Segments hinge at -anchor to the previous one's +anchor.
    /// </summary>
    public Vector2 anchor = new Vector2(1, 0); // The anchor point will be same for all the segments.

    internal void Start() {
      if (body == null) {
        if (Log.isInfo) Log.info("Body not assigned to bridge: "+name);
      }
      else {
        Rigidbody2D last = null;
        Vector2 startAnchor = new Vector2(-anchor.x, -anchor.y);
        // The original body is reused as the last segment, so segments copies exist in total; zero
        // or fewer builds nothing.
        for (int index = 1; index <= segments; index++) {
          Rigidbody2D bodySegment = body;
          
          // Create new instance of the body if the element is not the last 
          if (index != segments)
            bodySegment = Instantiate(body);
          
          // First hinge joint of the first body needs the Start point as a connected anchor.
          if (index == 1) {
            var hinge = bodySegment.gameObject.AddComponent<HingeJoint2D>();
            hinge.autoConfigureConnectedAnchor = false;
            hinge.anchor = startAnchor;
            // Without a connected body, connectedAnchor is in world space, so the start point's
            // world position is used.
            hinge.connectedAnchor = startPoint.position;
          }
            
          // Every other body connects to the body created
          // in the previous iteration.
          else {
            var hinge = bodySegment.gameObject.AddComponent<HingeJoint2D>();
            hinge.autoConfigureConnectedAnchor = false;
            hinge.connectedBody = last;
            hinge.anchor = startAnchor;
            hinge.connectedAnchor = anchor;
          }
            
          // Last body needs a hinge joint that connects the end point.
          if (index == segments) {
            var hinge = bodySegment.gameObject.AddComponent<HingeJoint2D>();
            hinge.autoConfigureConnectedAnchor = false;
            hinge.anchor = anchor;
            hinge.connectedAnchor = endPoint.position;
          }

          // Parent is changed to body's parent.
          bodySegment.transform.SetParent(body.transform.parent, false);
          last = bodySegment; // Record the last body.
        }
      }
    }
  }
}
