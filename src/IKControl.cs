/*
 * Drives a footballer's inverse kinematics each frame: full-body IK is switched on only while a
 * ball interaction is running, and an aim solver turns the player toward the ball target unless
 * any of a list of player or match states rules looking out. SetPlayerReference must be called
 * before SetupIKController, which finds the IK components on the player's animated model, and both
 * must run before the first LateUpdate, which reads those components.
 */
using UnityEngine;
using RootMotion.FinalIK;

namespace cyberio
{
    [RequireComponent(typeof(Animator))]
    public class IKControl : MonoBehaviour
    {
		public bool onBall;
		public bool isGoalkeeper;
		
		public SavingHand handToUse = SavingHand.BOTH;
		private cPlayer currentPlayer;
		private FullBodyBipedIK bodyIK;
		private AimIK lookIK;
		private InteractionSystem interactionSystem;
		public bool useLeftHand;

		public enum SavingHand {
			LEFT,
			RIGHT,
			BOTH
		};
		
		private SeController seController;

        public void SetPlayerReference(cPlayer player){
            currentPlayer = player;
        }
		
		public void SetupIKController(){
			seController = SeController.instance;
            lookIK = currentPlayer.currentVisual.playerAnimObject.GetComponent<AimIK>();
            lookIK.enabled = true;
            lookIK.solver.target = SeController.instance.ballLookTarget;
            bodyIK = currentPlayer.currentVisual.playerAnimObject.GetComponent<FullBodyBipedIK>();
            bodyIK.enabled = true;
            interactionSystem = currentPlayer.currentVisual.playerAnimObject.GetComponent<InteractionSystem>();
        }

        /// <summary>
        /// LateUpdate runs after the Animator has posed the skeleton, so the weights set here act
        /// on that frame's pose.
        /// </summary>
        void LateUpdate(){
            if (interactionSystem.inInteraction){
                // Full weight only during an interaction, so limbs are pulled to interaction
                // targets only while one runs.
                bodyIK.solver.IKPositionWeight = 1;
            }
            else{
                bodyIK.solver.IKPositionWeight = 0;
            }
            // Any single true condition switches looking off. Setting the weight to 0 as well as
            // disabling the solver leaves no partial blend.
            if (onBall || isGoalkeeper || currentPlayer.isHoldingBall || currentPlayer.isUpset 
            || SeController.instance.refereeVisible ||
            !SeController.instance.IsValidPlayerLookState() || currentPlayer.isSentOff || currentPlayer.isClapping ||
            currentPlayer.isFacingAway || currentPlayer.isFacingTowards || currentPlayer.isCloseToBall)
                {
                lookIK.enabled = false;
                lookIK.solver.IKPositionWeight = 0;
            }
            else
            {
                lookIK.enabled = true;
                lookIK.solver.IKPositionWeight = 1;

            }
        }

		public void Delay(){
			
		}


        /// <summary>
        /// Always drives the right foot, whatever interaction type is passed.
        /// </summary>
        public void TriggerInteraction(BallInteractions.InteractionType type)
        {
            interactionSystem.StartInteraction(FullBodyBipedEffector.RightFoot, BallInteractions.GetInteractionObject(type), true);
        }
    }
}
