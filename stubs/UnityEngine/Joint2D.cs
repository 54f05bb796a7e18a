// Stand-in for the Unity engine (not the engine itself): 2D joints (values kept, nothing simulated).
namespace UnityEngine
{
	public class Joint2D : Behaviour
	{
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;
	}

	public sealed class HingeJoint2D : AnchoredJoint2D
	{
	}
}
