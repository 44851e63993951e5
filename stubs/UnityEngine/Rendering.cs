// Stands in for the Unity engine: the camera, and plain holders for what the engine would draw.
// Nothing is rendered. Not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Component
	{
		public float orthographicSize = 5f;
		public int pixelWidth = 800;
		public int pixelHeight = 600;

		// The first active camera tagged "MainCamera".
		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
		}

		// Orthographic: the screen's height spans twice orthographicSize; z is the distance in
		// front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = 2f * orthographicSize / pixelHeight;
			Vector3 local = new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class SpriteRenderer : Component
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Texture2D : Object
	{
	}

	public class Material : Object
	{
		Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

		public void SetTexture(string name, Texture2D value) { textures[name] = value; }
		public Texture2D GetTexture(string name) { return textures.TryGetValue(name, out Texture2D t) ? t : null; }
	}

	public class Projector : Component
	{
		public Material material;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}
