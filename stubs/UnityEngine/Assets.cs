// Stand-in for the Unity engine's assets and render components (UnityEngine.dll): textures, materials, shaders, meshes; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextureFormat {
		RGB24 = 3,
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) {
		}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			return block;
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
			for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
		}
		/// <summary>
		/// Does nothing in this stub; Unity uploads the pixels to the GPU here.
		/// </summary>
		public void Apply() {
		}
	}

	public class Shader : Object {
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which gives null for a shader it can't
		/// find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object {
		public Shader shader;
		public Color color = new Color(1, 1, 1);
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			color = source.color;
			textures = new Dictionary<string, Texture>(source.textures);
			scales = new Dictionary<string, Vector2>(source.scales);
		}
		public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
		public Texture GetTexture(string propertyName) => textures.GetValueOrDefault(propertyName);
		public void SetTextureScale(string propertyName, Vector2 scale) => scales[propertyName] = scale;
	}

	public class Mesh : Object {
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;
		/// <summary>
		/// Empty here; Unity recomputes the mesh normals.
		/// </summary>
		public void RecalculateNormals() {
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Renderer : Component {
		public Material material;
	}

	public class MeshRenderer : Renderer {
	}

	public class Collider : Component {
	}

	public class MeshCollider : Collider {
	}

	public class GUISkin : Object {
	}
}
