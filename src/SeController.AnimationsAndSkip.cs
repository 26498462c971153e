/*
 * Declares nested holders for paired match tallies, debug pitch markers, keeper dives, player
 * visual references and sound cues, along with enums for views, results, pitch roles, animator
 * layers and skip reasons. It also builds a table of animation event timings from the player
 * animator's clips, which GetAnimationDelay turns into the seconds before contact.
 * CalculatePlayerAnimationDelays must run before GetAnimationDelay, because the lookups index the
 * dictionaries directly. The skip button is tied to one current SkipReason: ShouldShowSkipButton
 * claims it only when no reason holds it, and ShouldHideSkipButton releases it only for the reason
 * that claimed it.
 */
using System;
using UnityEngine;

namespace cyberio
{
    public partial class SeController : MonoBehaviour
    {
        /// <summary>
        /// Whole-number tallies, each kept as a two-element array of counts.
        /// </summary>
        public class cDebugInfo
        {
            public int[] goals = new int[2];

            public int[] shot = new int[2];

            public int[] shotot = new int[2];

            public int[] yellows = new int[2];

            public int[] reds = new int[2];

            public int[] injuries = new int[2];

            public int[] ownGoals = new int[2];

            public int[] pens = new int[2];

            public int[] pensOT = new int[2];

            public int[] corners = new int[2];

            public int[] shootout = new int[2];
        }

        /// <summary>
        /// Float pairs that mirror cDebugInfo's counters and add several more, so they can hold
        /// fractional values; played and deadBall are plain integer counters.
        /// </summary>
        public class cDebugStats
        {
            public int played;

            public int deadBall;

            public float[] throwins = new float[2];

            public float[] catches = new float[2];

            public float[] saves = new float[2];

            public float[] post = new float[2];

            public float[] cepts = new float[2];

            public float[] goals = new float[2];

            public float[] shot = new float[2];

            public float[] shotot = new float[2];

            public float[] yellows = new float[2];

            public float[] reds = new float[2];

            public float[] injuries = new float[2];

            public float[] ownGoals = new float[2];

            public float[] pens = new float[2];

            public float[] pensOT = new float[2];

            public float[] corners = new float[2];

            public float[] shootout = new float[2];
        }

        /// <summary>
        /// A marker drawn at a pitch position; the one-argument constructor keeps the default
        /// yellow color (red 1, green 1, blue 0).
        /// </summary>
        public class pitchDebugPoint
        {
            public v3d point;

            public Color color = new Color(1f, 1f, 0f);

            public pitchDebugPoint(v3d p)
            {
                point = p;
            }

            public pitchDebugPoint(v3d p, Color c)
            {
                point = p;
                color = c;
            }
        }

        /// <summary>
        /// Dive data for a goalkeeper: the two-argument constructor leaves catching false,
        /// distanceToBall starts at 15, and time stays 0 until SetKeeperDiveTime is called.
        /// </summary>
        public class KeeperAnimation
        {
            public cPlayer keeper;
            public bool wrongway;
            public bool catching;
            public float distanceToBall = 15f;

            public float time;

            public KeeperAnimation(cPlayer player, bool wrong)
            {
                keeper = player;
                wrongway = wrong;
            }

            public KeeperAnimation(cPlayer player, bool catchit, bool wrong)
            {
                keeper = player;
                wrongway = wrong;
                catching = catchit;
            }

            public void SetKeeperDiveTime(float timeToDive)
            {
                time = timeToDive;
            }
        }

        /// <summary>
        /// Groups the scene objects and components that make up one player's on-pitch body;
        /// playerHeight defaults to 1.
        /// </summary>
        public class PlayerVisuals {
            public GameObject playerObject;
            public GameObject playerPivot;
            public GameObject playerAnimObject;
            public GameObject playerDetails;
            public SkinnedMeshRenderer playerMesh;
            public PlayerDetailsCircleController playerCircle;
            public Animator playerAnimator;
            public IKControl playerIK;
            public float playerHeight = 1f;
        }

        /// <summary>
        /// A sound cue with an empty type string and full volume unless set otherwise.
        /// </summary>
        public class cSoundTrigger
        {
            public float time;

            public int id;

            public string type = String.Empty;

            public float volume = 1f;
        }

        private enum MatchPerspective
        {
            Overview,
            Real
        }

        public enum MatchResult
        {
            WON,
            DRAW,
            LOST
        }

        private enum MatchView
        {
            Pitch,
            Overview,
            Tactics,
            PlayerStats
        }

        public enum MatchViewType
        {
            /// <summary>
            /// View_3D starts at 1, so View_2D is 2 and the default value 0 matches neither member.
            /// </summary>
            View_3D = 1,
            View_2D
        }

        public enum ObjectBeingControlled
        {
            PLAYER,
            SET_PIECE_TARGET
        }

        public enum PitchPlayerType
        {
            HOME_GOALKEEPER,
            AWAY_GOALKEEPER,
            HOME_PLAYER,
            AWAY_PLAYER,
            REFEREE,
            PHYSIO,
            MEDIC
        }

        public enum PlayerAnimLayers
        {
            BASE_LAYER,
            UPPER_BODY,
            LOWER_BODY,
            HOLD_BALL,
            REFEREE,
            PHYSIO,
            READY_TO_ACT
        }

        private enum SkipReason
        {
            NONE,
            REFEREE,
            PHYSIO,
            SUB,
            GOAL_CELEBRATION
        }

        private enum StatsView
        {
            Statistics,
            LiveScores,
            LiveTable,
            OtherGames
        }

        /// <summary>
        /// Static and not readonly, so any code can change it for every instance.
        /// </summary>
        private static int NUM_PLAYERS = 18;

        [HideInInspector]
        public static float UnityDeltaTime = 0f;

        /// <summary>
        /// The center spot sits at the coordinate origin.
        /// </summary>
        public static readonly v3d centerSpotPos = new v3d(0f, 0f, 0f);

        /// <summary>
        /// Sound ids run from 0 to 8 in order; they are mutable statics, not constants.
        /// </summary>
        public static int SND_WHISTLE = 0;

        public static int SND_BALL = 1;

        public static int SND_CROWD = 2;

        public static int SND_GOAL = 3;

        public static int SND_MISS = 4;

        public static int SND_FARMISS = 5;

        public static int SND_ROAR = 6;

        public static int SND_JEER = 7;

        public static int SND_CROWD_INT = 8;

        /// <summary>
        /// Reads every clip on the animator controller of the visual returned by GetPlayerVisual(1,
        /// true) and records when each clip's "Delay" event fires. A second call adds nothing,
        /// because clip names already in animationDelays are skipped, and speeds are only added
        /// together with a new delay, so animationSpeeds.Add cannot hit a duplicate key.
        /// </summary>
        public void CalculatePlayerAnimationDelays()
        {
            RuntimeAnimatorController runtimeAnimatorController = GetPlayerVisual(1, true).playerAnimator.runtimeAnimatorController;
            AnimationClip[] animationClips = runtimeAnimatorController.animationClips;
            foreach (AnimationClip animationClip in animationClips)
            {
                AnimationEvent[] events = animationClip.events;
                foreach (AnimationEvent animationEvent in events)
                {
                    // Only the first "Delay" event in a clip is kept; later ones in the same clip,
                    // or in a clip with a repeated name, are ignored.
                    if (animationEvent.functionName == "Delay" && !animationDelays.ContainsKey(animationClip.name))
                    {
                        animationDelays.Add(animationClip.name, animationEvent.time);
                        // A speed entry is stored only for a positive parameter, so clips without
                        // one have a delay but no speed, and GetAnimationDelay must not divide by
                        // speed for them.
                        if (animationEvent.floatParameter>0f)
                        {
                            animationSpeeds.Add(animationClip.name, animationEvent.floatParameter);
                        }
                    }
                }
            }
            Game.LogConsole("Done calculating animation delays.");
        }

        /// <summary>
        /// Returns the event time, divided by the clip's speed where the case uses one. For
        /// example, a Shoot delay of 0.5 at speed 1.25 gives 0.4 seconds. A clip name missing from
        /// either dictionary throws KeyNotFoundException, and animation types not listed return 0.
        /// </summary>
        public float GetAnimationDelay(PlayerAnimation animType, float animPower = 0f)
        {
            switch (animType)
            {
                case PlayerAnimation.SHOOT:
                    return animationDelays["Shoot"] / animationSpeeds["Shoot"];
                case PlayerAnimation.STANDING_HEADER:
                    return animationDelays["StandingHead"];
                case PlayerAnimation.HEADER:
                    return animationDelays["Header1"] / animationSpeeds["Header1"];
                case PlayerAnimation.SLIDE_TACKLE:
                    return animationDelays["SlideTackle"] / animationSpeeds["SlideTackle"];
                case PlayerAnimation.PASS:
                    // Only an exact 0 picks the short pass; any other power, negative values
                    // included, uses the long pass timing.
                    if (animPower == 0f)
                    {
                        return animationDelays["PassShort"];
                    }
                    return animationDelays["PassLong"];
                case PlayerAnimation.CONTROL:
                    return animationDelays["ControlBall"] / animationSpeeds["ControlBall"];
                case PlayerAnimation.CHEST:
                    return animationDelays["ChestBall"];
                case PlayerAnimation.TACKLE:
                    return animationDelays["StandingTackle1"] / animationSpeeds["StandingTackle1"];
                case PlayerAnimation.THROW_IN:
                    return animationDelays["ThrowIn"] / animationSpeeds["ThrowIn"];
                case PlayerAnimation.DIVE_HIGH:
                    return animationDelays["HighSaveDive"] / animationSpeeds["HighSaveDive"];
                case PlayerAnimation.DIVE_MID:
                    return animationDelays["MidSaveDive"] / animationSpeeds["MidSaveDive"];
                case PlayerAnimation.DIVE_LOW:
                    return animationDelays["LowSaveDive"] / animationSpeeds["LowSaveDive"];
                case PlayerAnimation.STANDING_SAVE:
                    return animationDelays["StandingSave"] / animationSpeeds["StandingSave"];
                case PlayerAnimation.CATCH_HIGH:
                    return animationDelays["CatchHigh"] / animationSpeeds["CatchHigh"];
                case PlayerAnimation.CATCH_MID:
                    return animationDelays["StandingCatch"];
                case PlayerAnimation.CATCH_LOW:
                    return animationDelays["CatchLow"];
                case PlayerAnimation.KEEPER_KICK:
                    return animationDelays["KeeperKick"];
                case PlayerAnimation.OVER_BAR:
                    return animationDelays["OverBar"];
            }
            return 0f;
        }

        /// <summary>
        /// Ignores repeat presses until the flag is cleared by ShowSkipButton or
        /// ShouldHideSkipButton, so a double tap hides the button only once.
        /// </summary>
        private void SkipButtonPressed()
        {
            if (!skipButtonPressed)
            {
                skipButtonPressed = true;
                HideSkipButton();
            }
        }

        private void ShowSkipButton()
        {
            // Clears the flag on every show, so a press from an earlier skip does not carry into
            // this one.
            skipButtonPressed = false;
            skipButton.SetActive(value: true);
        }

        private void HideSkipButton()
        {
            skipButton.SetActive(value: false);
        }

        /// <summary>
        /// Acts only when the given reason holds the button, so ending one event cannot hide a
        /// button shown for another; it also clears the pressed flag for the next skip.
        /// </summary>
        private void ShouldHideSkipButton(SkipReason reason)
        {
            if (currentSkip == reason)
            {
                currentSkip = SkipReason.NONE;
                skipButtonPressed = false;
                HideSkipButton();
            }
        }

        private void ShouldShowSkipButton(SkipReason reason)
        {
            // Needs no active reason, highlightState equal to 1 and a nonzero speedLevel;
            // otherwise the call does nothing and the reason is not stored, so a later
            // ShouldHideSkipButton with it has no effect.
            if (currentSkip == SkipReason.NONE && match.highlightState == 1 && speedLevel != 0)
            {
                currentSkip = reason;
                ShowSkipButton();
            }
        }
    }
}
