// Stand-in for the Unity engine (not rebuilt): renderers, sprites, materials, meshes, particles, the camera and the
// canvas. Nothing is drawn; each keeps what is set, and the camera maps the fixed 1280x720 screen through an orthographic
// view centred on its position.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		internal Sprite() { }
	}

	public class Material : Object
	{
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		internal Material() { }

		internal Material(Material source)
		{
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
		}

		/// <summary>The "_Color" property.</summary>
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string name, Color value) { m_Colors[name] = value; }
		Color GetColor(string name) { return m_Colors.TryGetValue(name, out var c) ? c : Color.white; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material m_Material;
		[NonSerialized] bool m_OwnMaterial;

		/// <summary>The first read gives this renderer its own copy of the material it was given (a blank one if none),
		/// so a change shows on this renderer only; an assigned material is used as it is.</summary>
		public Material material
		{
			get
			{
				if (!m_OwnMaterial)
				{
					m_Material = m_Material == null ? new Material() : new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_OwnMaterial = true;
				}
				return m_Material;
			}
			set { m_Material = value; m_OwnMaterial = true; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];
		public float startWidth = 1f, endWidth = 1f;

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
	}

	/// <summary>Plays nothing; isPlaying holds from Play (on this system and its children) until Stop.</summary>
	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem system) { m_System = system; }
			public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem m_System;
			internal ShapeModule(ParticleSystem system) { m_System = system; }
			public float radius { get { return m_System.m_Radius; } set { m_System.m_Radius = value; } }
		}

		float m_Duration = 5f;
		float m_Radius = 1f;
		public float startLifetime = 5f;
		[NonSerialized] bool m_Playing;

		public MainModule main { get { return new MainModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }
		public float duration { get { return m_Duration; } }
		public bool isPlaying { get { return m_Playing; } }

		public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.m_Playing = true; }
		public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.m_Playing = false; }
		public void Emit(int count) { }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public class Camera : Behaviour
	{
		const float ScreenWidth = 1280f, ScreenHeight = 720f, NearClipPlane = 0.3f;

		public float orthographicSize = 5f;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return EngineCore.Components<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
		}

		/// <summary>Screen pixels (origin bottom left) to the world; z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * ScreenWidth / ScreenHeight;
			var local = new Vector3((position.x / ScreenWidth * 2f - 1f) * halfWidth, (position.y / ScreenHeight * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane)), transform.forward);
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	/// <summary>A Transform that also keeps the UI size.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}
}
