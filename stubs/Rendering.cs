// Stand-in for part of UnityEngine (Unity is not available here): textures, fonts, materials, meshes, renderers and lights; nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		protected int _width, _height;
		public virtual int width { get { return _width; } }
		public virtual int height { get { return _height; } }
	}

	public class Texture2D : Texture
	{
		Color[] _pixels;
		static Texture2D _white;
		public Texture2D(int width, int height) { _width = width; _height = height; }
		public static Texture2D whiteTexture { get { return _white ?? (_white = new Texture2D(4, 4) { name = "white" }); } }

		public void SetPixel(int x, int y, Color c)
		{
			if (x < 0 || y < 0 || x >= _width || y >= _height) return;
			if (_pixels == null) _pixels = new Color[_width * _height];
			_pixels[y * _width + x] = c;
		}
		/// <summary>
		/// Does nothing in this stub; in Unity, Apply uploads the pixels set with SetPixel to the
		/// GPU.
		/// </summary>
		public void Apply() { }
	}

	public enum TextAlignment { Left, Center, Right }

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}
		/// <summary>
		/// Always returns true and prepares nothing, unlike Unity, where SetPass activates a shader
		/// pass for drawing.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public sealed class MaterialPropertyBlock { }

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		int[] _triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = value == null ? new int[0] : (int[])value.Clone(); RecalculateBounds(); } }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(_vertices[0], Vector3.zero);
			foreach (var v in _vertices) b.Encapsulate(v);
			bounds = b;
		}
		/// <summary>
		/// Only makes an array of zero vectors, unlike Unity, which computes normals from the
		/// triangles.
		/// </summary>
		public void RecalculateNormals() { normals = new Vector3[_vertices.Length]; }
		public void Optimize() { }

		internal Mesh Copy()
		{
			return new Mesh { name = name, _vertices = _vertices, _triangles = _triangles, uv = uv, normals = normals, bounds = bounds };
		}
	}

	public class Renderer : Component
	{
		Material[] _mats = new Material[0];
		bool[] _own = new bool[0];
		public bool enabled = true;

		public Material sharedMaterial
		{
			get { return _mats.Length > 0 ? _mats[0] : null; }
			set
			{
				if (_mats.Length == 0) { _mats = new Material[1]; _own = new bool[1]; }
				_mats[0] = value;
				_own[0] = false;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])_mats.Clone(); }
			set { _mats = value == null ? new Material[0] : (Material[])value.Clone(); _own = new bool[_mats.Length]; }
		}
		public Material material
		{
			get { return _mats.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				var result = new Material[_mats.Length];
				for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
				return result;
			}
			set { sharedMaterials = value; }
		}

		Material Instance(int i)
		{
			if (!_own[i] && _mats[i] != null)
			{
				_mats[i] = new Material(_mats[i]) { name = _mats[i].name + " (Instance)" };
				_own[i] = true;
			}
			return _mats[i];
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		Mesh _mesh;
		bool _own;
		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; _own = false; } }
		public Mesh mesh
		{
			get
			{
				if (!_own && _mesh != null) { _mesh = _mesh.Copy(); _mesh.name += " Instance"; _own = true; }
				return _mesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1;
		public float range = 10;
		public float spotAngle = 30;
	}

	/// <summary>
	/// Every call here does nothing, while Unity's GL draws immediate-mode geometry.
	/// </summary>
	public static class GL
	{
		public const int LINES = 1, TRIANGLES = 4, QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer,
			Camera camera = null, int submeshIndex = 0, MaterialPropertyBlock properties = null, bool castShadows = true, bool receiveShadows = true) { }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			// Only logs the path; no movie plays in this stub.
			Engine.Log("Handheld.PlayFullScreenMovie " + path);
			return true;
		}
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
		}
		public static bool PlayFullScreenMovie(string path)
		{
			return PlayFullScreenMovie(path, UnityEngine.Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
		}
	}
}
