// Stand-in for the Unity engine: the components and assets the game touches (renderers, colliders,
// cameras, light, audio, animation, textures, materials, fonts, text assets, asset bundles).
// Nothing is drawn or played: each keeps the values the game sets and reads back, and the camera
// and collider math is real.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] pMaterials_ = new Material[] { new Material() };
		public bool enabled = true;

		/// <summary>
		/// The first material is returned as it is, not copied, unlike Unity, which gives the
		/// renderer its own copy of the material on first access.
		/// </summary>
		public Material material { get { return pMaterials_[0]; } set { pMaterials_[0] = value; } }
		public Material[] materials { get { return pMaterials_; } set { pMaterials_ = value; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	/// A box collider: size is in local units, centred on the object.
	public class Collider : Component
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public bool enabled = true;

		public Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
		}

		/// The distance along the ray to the box, or -1 when the ray misses it.
		internal float intersect(Ray ray)
		{
			Bounds b = bounds;
			float tMin = 0f, tMax = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { b.min.x, b.min.y, b.min.z };
			float[] hi = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-08f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return -1f;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
				if (tMin > tMax) return -1f;
			}
			// A ray that starts inside the box hits it at distance 0 here, unlike Unity, whose
			// raycasts skip colliders that contain the ray's origin.
			return tMin;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float fBest = float.MaxValue;
			foreach (Collider pCollider in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!pCollider.enabled) continue;
				float t = pCollider.intersect(ray);
				if (t >= 0f && t < fBest)
				{
					fBest = t;
					hitInfo.collider = pCollider;
					hitInfo.distance = t;
					hitInfo.point = ray.GetPoint(t);
				}
			}
			return hitInfo.collider != null;
		}
	}

	/// A perspective camera looking down its forward axis.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (Camera pCamera in (Camera[])Object.FindObjectsOfType(typeof(Camera)))
				{
					if (pCamera.enabled && pCamera.tag == "MainCamera") return pCamera;
				}
				return null;
			}
		}

		private float halfHeight() { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		private float aspect() { return (float)Screen.width / Screen.height; }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Quaternion q = transform.rotation;
			Vector3 v = new Quaternion(-q.x, -q.y, -q.z, q.w) * (position - transform.position);
			if (Mathf.Abs(v.z) < 1E-06f) v.z = 1E-06f;
			float x = v.x / (v.z * halfHeight() * aspect());
			float y = v.y / (v.z * halfHeight());
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = (position.x / Screen.width * 2f - 1f) * halfHeight() * aspect();
			float y = (position.y / Screen.height * 2f - 1f) * halfHeight();
			Vector3 vDirection = transform.rotation * new Vector3(x, y, 1f);
			return new Ray(transform.position + vDirection.normalized * nearClipPlane, vDirection);
		}
	}

	public sealed class GUILayer : Behaviour
	{
	}

	public enum LightRenderMode
	{
		Auto,
		ForcePixel,
		ForceVertex
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float spotAngle = 30f;
		public Texture cookie;
		public LightRenderMode renderMode;
	}

	public sealed class AudioClip : Object
	{
	}

	/// Plays nothing: it keeps its clip and volume and whether it was told to play.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		private bool bPlaying_;

		/// <summary>
		/// This stays true until Stop, unlike Unity, where a clip that does not loop stops playing
		/// when it ends.
		/// </summary>
		public bool isPlaying { get { return bPlaying_ && clip != null; } }
		public void Play() { bPlaying_ = true; }
		public void Stop() { bPlaying_ = false; }
		/// <summary>
		/// Nothing happens here, unlike Unity, which makes a temporary object that plays the clip
		/// and is then destroyed.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public sealed class AnimationState
	{
		public float speed = 1f;
		public string name;
	}

	/// Every clip asked for is there (the art is a placeholder); each keeps its speed.
	public sealed class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> pStates_ = new Dictionary<string, AnimationState>();

		/// <summary>
		/// Unity returns null for a name that has no clip.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState pState;
				if (!pStates_.TryGetValue(name, out pState))
				{
					pState = new AnimationState();
					pState.name = name;
					pStates_[name] = pState;
				}
				return pState;
			}
		}
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// A new shader is returned for any name, unlike Unity, which returns null when no shader
		/// has that name.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader pShader = new Shader();
			pShader.name = name;
			return pShader;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Vector2 mainTextureScale = Vector2.one;
		public Vector2 mainTextureOffset = Vector2.zero;

		internal Material copy() { return (Material)MemberwiseClone(); }

		/// <summary>
		/// The property name is ignored here, so the main texture is always changed, unlike Unity,
		/// which sets the named property.
		/// </summary>
		public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { mainTextureScale = scale; }
	}

	public sealed class Font : Object
	{
	}

	public sealed class TextAsset : Object
	{
		private readonly string sText_;

		public TextAsset(string text) { sText_ = text; }

		public string text { get { return sText_; } }
	}

	public class Texture : Object
	{
		protected int iWidth_;
		protected int iHeight_;

		public int width { get { return iWidth_; } }
		public int height { get { return iHeight_; } }
	}

	public enum TextureFormat
	{
		ARGB32 = 5,
		RGB24 = 3
	}

	/// Keeps its size and pixels; LoadImage reads a PNG's size and keeps its bytes (the pixels of a
	/// picture are not decoded); EncodeToPNG writes a real PNG of the pixels.
	public class Texture2D : Texture
	{
		private Color32[] pPixels_;
		private byte[] pLoaded_;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			resize(width, height);
		}

		private void resize(int width, int height)
		{
			iWidth_ = width;
			iHeight_ = height;
			pPixels_ = new Color32[Math.Max(0, width * height)];
		}

		/// <summary>
		/// Data that is not a PNG, such as a JPEG, gives false here, unlike Unity, which loads
		/// JPEGs too.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			// PNG: an 8-byte signature, then the IHDR chunk with the width and height
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
			resize(bigEndian(data, 16), bigEndian(data, 20));
			pLoaded_ = data;
			return true;
		}

		private static int bigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

		public void ReadPixels(Rect source, int destX, int destY)
		{
			// the screen is blank: what is read is black
			pLoaded_ = null;
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					int i = (destY + y) * iWidth_ + destX + x;
					if (destX + x < iWidth_ && destY + y < iHeight_ && i >= 0) pPixels_[i] = new Color32(0, 0, 0, 255);
				}
			}
		}

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			if (pLoaded_ != null) return pLoaded_;
			MemoryStream pRaw = new MemoryStream();
			for (int y = iHeight_ - 1; y >= 0; y--)
			{
				pRaw.WriteByte(0);
				for (int x = 0; x < iWidth_; x++)
				{
					Color32 c = pPixels_[y * iWidth_ + x];
					pRaw.WriteByte(c.r); pRaw.WriteByte(c.g); pRaw.WriteByte(c.b); pRaw.WriteByte(c.a);
				}
			}
			MemoryStream pZipped = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pZipped, CompressionLevel.Fastest, true)) pRaw.WriteTo(z);
			MemoryStream pPng = new MemoryStream();
			pPng.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			byte[] pHeader = new byte[13];
			putBigEndian(pHeader, 0, iWidth_);
			putBigEndian(pHeader, 4, iHeight_);
			pHeader[8] = 8;   // bit depth
			pHeader[9] = 6;   // RGBA
			chunk(pPng, "IHDR", pHeader);
			chunk(pPng, "IDAT", pZipped.ToArray());
			chunk(pPng, "IEND", new byte[0]);
			return pPng.ToArray();
		}

		private static void putBigEndian(byte[] b, int i, int v)
		{
			b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v;
		}

		private static void chunk(Stream pOut, string sType, byte[] pData)
		{
			byte[] pLength = new byte[4];
			putBigEndian(pLength, 0, pData.Length);
			pOut.Write(pLength, 0, 4);
			byte[] pBody = new byte[4 + pData.Length];
			for (int i = 0; i < 4; i++) pBody[i] = (byte)sType[i];
			Array.Copy(pData, 0, pBody, 4, pData.Length);
			pOut.Write(pBody, 0, pBody.Length);
			byte[] pCrc = new byte[4];
			putBigEndian(pCrc, 0, (int)crc32(pBody));
			pOut.Write(pCrc, 0, 4);
		}

		private static uint crc32(byte[] pData)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in pData)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Default = 7
	}

	public sealed class RenderTexture : Texture
	{
		public int anisoLevel;
		public bool isPowerOfTwo;

		private RenderTexture(int width, int height)
		{
			iWidth_ = width;
			iHeight_ = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height);
		}

		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	/// A bundle of named assets.
	public sealed class AssetBundle : Object
	{
		private readonly Dictionary<string, Object> pAssets_ = new Dictionary<string, Object>();

		public AssetBundle(IDictionary<string, Object> pAssets)
		{
			foreach (KeyValuePair<string, Object> p in pAssets) pAssets_[p.Key] = p.Value;
		}

		public bool Contains(string name) { return pAssets_.ContainsKey(name); }

		public Object Load(string name)
		{
			Object pAsset;
			return pAssets_.TryGetValue(name, out pAsset) ? pAsset : null;
		}

		/// <summary>
		/// The argument is ignored: assets already loaded are not destroyed, unlike Unity with
		/// true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { pAssets_.Clear(); }
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public static class QualitySettings
	{
		private static int iLevel_ = 2;

		public static int GetQualityLevel() { return iLevel_; }
		public static void SetQualityLevel(int index) { iLevel_ = index; }
	}
}
