/*
 * Registers an InteractionObject for CONTROL_BALL and checks that the lookup gives back that same
 * object, and null for NONE.
 */
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

public class BallInteractionsTests
{
	[Fact]
	public void ReturnsTheRegisteredInteractionAndNoneForNone()
	{
		var control = new GameObject("ball").AddComponent<InteractionObject>();
		BallInteractions.RegisterInteractionObject(BallInteractions.InteractionType.CONTROL_BALL, control);

		Assert.Same(control, BallInteractions.GetInteractionObject(BallInteractions.InteractionType.CONTROL_BALL));
		Assert.Null(BallInteractions.GetInteractionObject(BallInteractions.InteractionType.NONE));
	}
}
