// Stand-in for the engine's colliders and cloth: no physics runs; they keep the values set on them.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
	}

	public class Cloth : Component
	{
		public bool enabled { get; set; } = true;
		public ClothSphereColliderPair[] sphereColliders { get; set; } = new ClothSphereColliderPair[0];
	}

	public struct ClothSphereColliderPair
	{
		public SphereCollider first { get; set; }
		public SphereCollider second { get; set; }
		public ClothSphereColliderPair(SphereCollider a) : this(a, null) { }
		public ClothSphereColliderPair(SphereCollider a, SphereCollider b) { first = a; second = b; }
	}
}
