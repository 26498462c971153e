// The footballer model's animator controller, carried by the model prefab's animated object: blank clips
// under the names the match controller plays, each clip with a ball contact marking its contact frame
// with a "Delay" event (the event's float is the clip's playing speed). The art is blank, so the contact
// times and speeds are nominal.
using System.Collections.Generic;
using cyberio;
using UnityEngine;

namespace Host
{
	public static class PlayerModel
	{
		// Nominal: contact 0.3 s into a clip played at normal speed.
		const float CONTACT = 0.3f;
		const float SPEED = 1f;

		static readonly string[] ContactClips =
		{
			"Shoot", "StandingHead", "Header1", "SlideTackle", "PassShort", "PassLong", "ControlBall", "ChestBall",
			"StandingTackle1", "ThrowIn", "HighSaveDive", "MidSaveDive", "LowSaveDive", "StandingSave", "CatchHigh",
			"StandingCatch", "CatchLow", "KeeperKick", "OverBar"
		};
		static readonly string[] OtherClips = { "GetUp", "GetUpInjured", "SentOff" };

		public static void SetUp(PlayerModelGenerator generator)
		{
			var clips = new List<AnimationClip>();
			foreach (var name in ContactClips)
				clips.Add(new AnimationClip { name = name, events = new[] { new AnimationEvent { functionName = "Delay", time = CONTACT, floatParameter = SPEED } } });
			foreach (var name in OtherClips)
				clips.Add(new AnimationClip { name = name });
			var animator = generator.playerModelPrefab.transform.Find("Pivot/Anim").GetComponent<Animator>();
			animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips.ToArray() };
		}
	}
}
