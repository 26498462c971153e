// Stand-in for the engine's animation types: Animator (keeps its parameters, layer weights and the state
// last played on each layer), AnimatorStateInfo, RuntimeAnimatorController, AnimationClip and
// AnimationEvent (blank art: a controller with no clips), and AnimationCurve with the engine's
// evaluation between keys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		Dictionary<int, string> states = new Dictionary<int, string>();
		// The controller a loaded model carries; its clips are blank art.
		public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		// No state machine runs, so a trigger stays set.
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetLayerWeight(int layer, float weight) { layerWeights[layer] = weight; }
		// The controller's layers are not modelled: a state played on layer -1 (the first layer that has
		// it) is kept as the base layer's.
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { states[Math.Max(layer, 0)] = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			string name;
			states.TryGetValue(layerIndex, out name);
			return new AnimatorStateInfo(name);
		}

		// A copy keeps what was set, in its own tables.
		internal override void OnCloned()
		{
			parameters = new Dictionary<string, object>(parameters);
			layerWeights = new Dictionary<int, float>(layerWeights);
			states = new Dictionary<int, string>(states);
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string name;
		internal AnimatorStateInfo(string name) { this.name = name; }
		// A state's name, or its layer's name, a dot and its name.
		public bool IsName(string name) { return this.name != null && (name == this.name || name.EndsWith("." + this.name)); }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public string stringParameter { get; set; }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		Keyframe[] keyframes;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public Keyframe[] keys
		{
			get { return (Keyframe[])keyframes.Clone(); }
			set { keyframes = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray(); }
		}
		public int length { get { return keyframes.Length; } }

		// As the engine does: clamped outside the keys, a cubic Hermite between two keys using their
		// tangents (straight lines when the tangents are the slope), a step where a tangent is infinite.
		public float Evaluate(float time)
		{
			if (keyframes.Length == 0) return 0f;
			if (time <= keyframes[0].time) return keyframes[0].value;
			var last = keyframes[keyframes.Length - 1];
			if (time >= last.time) return last.value;
			int i = 0;
			while (keyframes[i + 1].time < time) i++;
			Keyframe a = keyframes[i], b = keyframes[i + 1];
			var dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			var u = (time - a.time) / dt;
			float u2 = u * u, u3 = u2 * u;
			return (2f * u3 - 3f * u2 + 1f) * a.value + (u3 - 2f * u2 + u) * a.outTangent * dt + (-2f * u3 + 3f * u2) * b.value + (u3 - u2) * b.inTangent * dt;
		}
	}
}
