// Stand-in for Final IK (RootMotion.FinalIK): the IK components keep the targets and weights set on
// them and move no bones; an interaction system plays no interactions.
using UnityEngine;

namespace RootMotion.FinalIK
{
	public enum FullBodyBipedEffector { Body, LeftShoulder, RightShoulder, LeftThigh, RightThigh, LeftHand, RightHand, LeftFoot, RightFoot }

	public class IKSolver
	{
		public float IKPositionWeight = 1f;
		internal IKSolver Copy() { return (IKSolver)MemberwiseClone(); }
	}
	public class IKSolverAim : IKSolver
	{
		public Transform target;
	}
	public class IKSolverFullBodyBiped : IKSolver { }

	public class AimIK : MonoBehaviour
	{
		public IKSolverAim solver = new IKSolverAim();
		// A copy gets its own solver, as the engine copies a component's serialized data.
		internal override void OnCloned() { solver = (IKSolverAim)solver.Copy(); }
	}

	public class FullBodyBipedIK : MonoBehaviour
	{
		public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
		internal override void OnCloned() { solver = (IKSolverFullBodyBiped)solver.Copy(); }
	}

	public class InteractionObject : MonoBehaviour { }

	public class InteractionSystem : MonoBehaviour
	{
		// No interaction is ever playing.
		public bool inInteraction { get { return false; } }
		public bool StartInteraction(FullBodyBipedEffector effectorType, InteractionObject interactionObject, bool interrupt) { return false; }
	}
}
