// Stand-in for the Unity engine (UnityEngine): cameras, renderers, meshes, particles, colliders and art assets; they store their values and draw nothing.
using System;

namespace UnityEngine
{
	public enum TransparencySortMode { Default, Perspective, Orthographic }

	public class Sprite : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object { }
	public class Shader : Object { }

	public class RenderTexture : Texture
	{
		internal readonly int width, height, depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
	}

	public class Material : Object
	{
		/// <summary>
		/// These setters drop their values, where Unity stores them as shader properties on the
		/// material.
		/// </summary>
		public void SetFloat(string name, float value) { }
		public void SetMatrix(string name, Matrix4x4 value) { }
		public void SetTexture(string name, Texture value) { }
		public void SetTextureOffset(string name, Vector2 value) { }
	}

	public class Camera : Behaviour
	{
		// The live camera on the object tagged "MainCamera" (a placeholder camera if no object carries the tag).
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }

		public float fieldOfView { get; set; } = 60f;
		public RenderTexture targetTexture { get; set; }
		public TransparencySortMode transparencySortMode { get; set; }

		float PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		float HalfHeightAtUnit { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// A plain perspective projection through the camera's transform.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			if (Math.Abs(p.z) < 1e-6f) return new Vector3(PixelWidth * 0.5f, PixelHeight * 0.5f, p.z);
			float h = HalfHeightAtUnit * p.z, w = h * PixelWidth / PixelHeight;
			return new Vector3((p.x / w + 1f) * 0.5f * PixelWidth, (p.y / h + 1f) * 0.5f * PixelHeight, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeightAtUnit * position.z, w = h * PixelWidth / PixelHeight;
			return transform.TransformPoint(new Vector3((position.x * 2f - 1f) * w, (position.y * 2f - 1f) * h, position.z));
		}
	}

	public class Renderer : Component
	{
		Material ownMaterial;
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material { name = "Default-Material" }); } set { ownMaterial = value; } }
		/// <summary>
		/// The same object as material here. Unity's material getter instead makes a per-renderer
		/// copy of the shared material.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		/// <summary>
		/// A zero-size box at the transform's position, where Unity's bounds enclose the rendered
		/// geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; }
	}

	public class ParticleSystem : Component
	{
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		/// <summary>
		/// Play, Stop and Clear do nothing, so no particles are ever emitted or counted.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

	public class Rigidbody : Component { }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
	}

	// Nothing is hit: the stand-in has no physics scene.
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		/// <summary>
		/// Knows only the built-in layer names, so a project-defined layer gives -1 here. Unity
		/// returns that layer's index.
		/// </summary>
		public static int NameToLayer(string layerName) { return Array.IndexOf(builtIn, layerName); }
	}

	// The two-key curves the game makes (linear or ease-in-out between the keys), and their values.
	public class AnimationCurve
	{
		readonly float timeStart, valueStart, timeEnd, valueEnd;
		readonly bool ease;

		AnimationCurve(float timeStart, float valueStart, float timeEnd, float valueEnd, bool ease)
		{
			this.timeStart = timeStart; this.valueStart = valueStart; this.timeEnd = timeEnd; this.valueEnd = valueEnd; this.ease = ease;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd, false); }
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd, true); }

		public float Evaluate(float time)
		{
			float t = timeEnd == timeStart ? 1f : Mathf.Clamp01((time - timeStart) / (timeEnd - timeStart));
			return ease ? Mathf.SmoothStep(valueStart, valueEnd, t) : valueStart + (valueEnd - valueStart) * t;
		}
	}
}
