// Stand-in for Unity's engine: Renderer, Material, LineRenderer, TrailRenderer, ParticleSystem, TextMesh, Mesh,
// MeshFilter. They hold their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal bool m_Enabled = true;
		internal Material m_Material;
		internal bool m_Instanced;   // m_Material is this renderer's own copy

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>This renderer's own copy of the material, made on first access (as Unity does).</summary>
		public Material material
		{
			get
			{
				if ((object)m_Material != null && !m_Instanced)
				{
					m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_Instanced = true;
				}
				return m_Material;
			}
			set { m_Material = value; m_Instanced = false; }
		}

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; m_Instanced = false; }
		}

		internal override void AfterClone(Component original) { m_Instanced = false; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		/// <summary>Stand-in only (the host builds its materials with it): a material with a white "_Color".</summary>
		public Material()
		{
			m_Name = "New Material";
			m_Colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			m_Name = source.m_Name;
			foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
			foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
			foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_Textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }

		/// <summary>
		/// True here only once a colour, float or texture of that name has been set on this
		/// material (a new material starts with just "_Color"), while Unity asks the material's
		/// shader whether it declares the property.
		/// </summary>
		public bool HasProperty(string propertyName)
		{
			return m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName);
		}
	}

	public class LineRenderer : Renderer
	{
		internal Color m_StartColor = Color.white, m_EndColor = Color.white;
		internal float m_StartWidth = 1f, m_EndWidth = 1f;
		internal Vector3[] m_Positions = new Vector3[2];

		public void SetColors(Color start, Color end) { m_StartColor = start; m_EndColor = end; }
		public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }

		public void SetVertexCount(int count)
		{
			if (count < 0) count = 0;
			System.Array.Resize(ref m_Positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_Positions[index] = position;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Does nothing here, while Unity stops the particle system from emitting new particles.
		/// </summary>
		public void Stop() { }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];

		public Mesh() { m_Name = ""; }

		/// <summary>A copy of the vertices, as in Unity.</summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}
	}

	public class MeshFilter : Component
	{
		internal Mesh m_Mesh;
		internal bool m_Instanced;

		/// <summary>This filter's own copy of the mesh, made on first access.</summary>
		public Mesh mesh
		{
			get
			{
				if ((object)m_Mesh != null && !m_Instanced)
				{
					m_Mesh = new Mesh { name = m_Mesh.name + " Instance", vertices = m_Mesh.vertices };
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = false; }
		}

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

		internal override void AfterClone(Component original) { m_Instanced = false; }
	}
}
