// Stand-in for the engine's rendering components (Camera, Light, Renderer, MeshRenderer,
// SkinnedMeshRenderer, SpriteRenderer) and RenderSettings. Nothing is drawn: the components keep the
// values set on them. A renderer's materials are instanced on first use of `material(s)`, as the engine does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour { }

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component
	{
		// As loaded from a scene, a renderer holds one blank material.
		Material[] shared = { new Material() };
		HashSet<Material> instances = new HashSet<Material>();
		public bool enabled { get; set; } = true;

		// Arrays handed out or taken in are copies, as the engine's are.
		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length > 0) shared[0] = value; else shared = new[] { value }; }
		}
		// The renderer's own copies of its materials, made once; changing them leaves the shared ones be.
		public Material[] materials
		{
			get { for (int i = 0; i < shared.Length; i++) Own(i); return (Material[])shared.Clone(); }
			set { sharedMaterials = value; }
		}
		public Material material
		{
			get { return shared.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}
		Material Own(int i)
		{
			var m = shared[i];
			if (m == null || instances.Contains(m)) return m;
			var copy = new Material(m) { name = m.name + " (Instance)" };
			instances.Add(copy);
			return shared[i] = copy;
		}
		internal override void OnCloned()
		{
			shared = (Material[])shared.Clone();
			instances = new HashSet<Material>();
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 size { get; set; } = Vector2.one;
	}

	public static class RenderSettings
	{
		public static Rendering.AmbientMode ambientMode { get; set; } = Rendering.AmbientMode.Skybox;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
	}
}

namespace UnityEngine.Rendering
{
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}
