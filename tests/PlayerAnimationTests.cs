using System.Collections.Generic;
using System.Linq;
using cyberio;
using UnityEngine;
using Xunit;

// The match scene hands the engine's queued player animations to the figures: each is played on its
// player's animator once its clip must start for the contact to fall on the engine's time, and leaves
// the queue. Watched in the first match day's match (MatchDayTests.PlayFirstMatchDay).
[Collection("started game")]
public class PlayerAnimationTests
{
	static readonly List<string> problems = new List<string>();
	static bool enginePlayed, shotPlayed;

	// Runs the match scene frame by frame, with a shot queued for a substitute on the bench, its contact
	// 20 s on; after each frame no due animation may be left queued.
	internal static void Watch(int frames)
	{
		var scene = GameObject.Find("PitchHolder").GetComponent<SeController>();
		var match = cMatch.instance;
		var home = match.teams["home"];
		var sub = home.playerCache.Values.First(p => !home.players.ContainsValue(p));
		var animator = sub.currentVisual.playerAnimator;
		var clips = animator.runtimeAnimatorController.animationClips.Select(c => c.name).ToList();
		var shot = new cPlayerAnimation(sub, PlayerAnimation.SHOOT, scene.time + 20f);
		var start = shot.time - scene.GetAnimationDelay(PlayerAnimation.SHOOT);
		match.AddPlayerAnimation(shot);
		for (int frame = 0; frame < frames; frame++)
		{
			var shotQueued = match.playerAnimations.Contains(shot);
			PlayerLoop.Run(1);
			foreach (var pa in match.playerAnimations.Where(pa => scene.time >= pa.time - scene.GetAnimationDelay(pa.anim, pa.power)))
				problems.Add(pa.anim + " due at " + scene.time + " is still queued");
			if (shotQueued && !match.playerAnimations.Contains(shot))
			{
				shotPlayed = animator.GetCurrentAnimatorStateInfo(0).IsName("Shoot") && clips.Contains("Shoot");
				if (scene.time < start)
					problems.Add("the shot was played at " + scene.time + ", before its start " + start);
			}
			else if (shotQueued && animator.GetCurrentAnimatorStateInfo(0).IsName("Shoot"))
				problems.Add("the shot was played but is still queued");
			enginePlayed |= match.teams.Values.SelectMany(t => t.players.Values).Any(p => clips.Any(c => p.currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(0).IsName(c)));
		}
	}

	[Fact]
	public void TheEnginesQueuedAnimationsReachThePlayersAnimatorsWhenDueAndLeaveTheQueue()
	{
		MatchDayTests.PlayFirstMatchDay();

		Assert.Empty(problems);
		Assert.True(enginePlayed, "no player on the pitch played an animation the engine queued");
		Assert.True(shotPlayed, "the queued shot did not reach its player's animator");
	}
}
