// Stand-in for Unity (not Unity's code): sprites, renderers, meshes, particles and audio as plain data holders.
namespace UnityEngine
{
	public class Sprite : Object { }
	public class AudioClip : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureScale = Vector2.one, mainTextureOffset;
		public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
	}
	public class MeshRenderer : Renderer { }
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class Mesh : Object
	{
		/// <summary>
		/// Does nothing, unlike Unity, which merges the given meshes into this mesh.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine) { }
	}
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}
	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public sealed class ParticleSystem : Component
	{
		public float emissionRate = 10, startSize = 1;
		public bool enableEmission = true;
		/// <summary>
		/// Does nothing, unlike Unity, which emits count particles.
		/// </summary>
		public void Emit(int count) { }
		public void Clear() { }
	}
}
