// Stand-in for the Unity engine: the built-in components the scripts use. Nothing is rendered.
namespace UnityEngine
{
	/// <summary>
	/// Orthographic on a 1920×1080 screen: orthographicSize world units from the centre to the top.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The camera on the active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject o in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera camera = o.GetComponent<Camera>();
					if (camera != null) return camera;
				}
				return null;
			}
		}

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Sprite : Object { }

	public class Material : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Material material;
		public string sortingLayerName = "Default";
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public class BoxCollider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
