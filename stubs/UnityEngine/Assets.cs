// Stand-in for Unity 3's asset and rendering data holders (Texture, Material, Shader, Mesh, renderers, Camera, GUIText, ParticleEmitter, TextAsset, AssetBundle) (headless, written from the game's callers).
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader here, made and cached on first request, unlike Unity, whose
		/// Shader.Find gives null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => shaders.TryGetValue(name, out var s) ? s : shaders[name] = new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = new Color(1, 1, 1, 1);
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
		}
		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			// Only _MainTex is kept here, and an offset for any other property name is dropped,
			// unlike Unity, which sets it on the named texture property.
			if (propertyName == "_MainTex") mainTextureOffset = offset;
		}
	}

	public class Mesh : Object { }

	// `material` is this renderer's own copy of the shared material, made on first use.
	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material[] materials = new Material[0];
		bool instanced;

		public Material sharedMaterial
		{
			get => materials.Length > 0 ? materials[0] : null;
			set
			{
				if (materials.Length == 0) materials = new Material[1];
				materials[0] = value;
			}
		}
		public Material[] sharedMaterials
		{
			get => (Material[])materials.Clone();
			set => materials = value == null ? new Material[0] : (Material[])value.Clone();
		}
		public Material material
		{
			get
			{
				if (!instanced)
				{
					Material s = sharedMaterial;
					sharedMaterial = s != null ? new Material(s) { name = s.name + " (Instance)" } : new Material(Shader.Find("Diffuse"));
					instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class Camera : Behaviour
	{
		public float fov = 60;

		// First enabled Camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Component c in Registry.components)
					if (c is Camera cam && cam.enabled && !cam.destroyed && cam.gameObject.tag == "MainCamera" && Registry.IsLive(cam.gameObject)) return cam;
				return null;
			}
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Vector2 pixelOffset;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public int particleCount;
		public void Emit() => Emit(1);
		public void Emit(int count) => particleCount += count;
	}

	public class TextAsset : Object
	{
		public string text { get; set; } = "";
	}

	public class AssetBundle : Object { }
}
