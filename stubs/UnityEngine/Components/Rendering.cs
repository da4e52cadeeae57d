// Part of the engine stand-in: renderers, materials, shaders, lights and particles; they keep what is set on them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] slots = new Material[0];
		List<Material> instances = new List<Material>();

		public bool enabled { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		/// <summary>The unit cube of the object's transform, the stand-in's mesh.</summary>
		public Bounds bounds { get { return Collider.WorldBox(transform, new Bounds(Vector3.zero, Vector3.one)); } }

		public Material sharedMaterial
		{
			get { return slots.Length > 0 ? slots[0] : null; }
			set { if (slots.Length == 0) slots = new Material[1]; slots[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])slots.Clone(); } set { slots = value == null ? new Material[0] : (Material[])value.Clone(); } }

		/// <summary>This renderer's own copy of the first material, made on first use.</summary>
		public Material material
		{
			get { if (slots.Length == 0) slots = new[] { new Material((Shader)null) { name = "Default-Material" } }; return Own(0); }
			set { sharedMaterial = value; }
		}
		/// <summary>A new array of this renderer's own copies of its materials.</summary>
		public Material[] materials
		{
			get { for (int i = 0; i < slots.Length; i++) Own(i); return (Material[])slots.Clone(); }
			set { sharedMaterials = value; }
		}

		Material Own(int i)
		{
			Material m = slots[i];
			if (m == null || instances.Contains(m)) return m;
			Material copy = new Material(m) { name = m.name + " (Instance)" };
			instances.Add(copy);
			return slots[i] = copy;
		}

		/// <summary>A clone uses the original's materials as shared ones; it makes its own copies on use.</summary>
		internal override void OnCloned() { instances = new List<Material>(); }
	}

	public class MeshRenderer : Renderer { }

	/// <summary>
	/// This stub's Shader has no members, so a material only carries it along; Unity's Shader also
	/// offers Shader.Find and property lookups.
	/// </summary>
	public class Shader : Object
	{
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;

		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : new Color(0f, 0f, 0f, 0f); }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }

		public void CopyPropertiesFromMaterial(Material source)
		{
			shader = source.shader; renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors); textures = new Dictionary<string, Texture>(source.textures);
		}
		internal override Object CloneObject() { var m = (Material)base.CloneObject(); m.CopyPropertiesFromMaterial(this); return m; }
	}

	/// <summary>
	/// Holds no light settings in this stub, unlike Unity's Light, which has color, intensity,
	/// range and type.
	/// </summary>
	public class Light : Behaviour
	{
	}

	/// <summary>Keeps its start color; it emits nothing.</summary>
	public class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; } = 1;
	}
}
