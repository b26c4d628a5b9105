// Stand-in for the engine's (Unity's) built-in components and services: rendering, audio, animation,
// particles, GUI text, physics, camera, screen, application, PlayerPrefs and Resources.
// They keep what is set on them and draw or play nothing; physics hits only the host's pointer target.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	// ---- assets ----
	public partial class Texture : Object { public int width = 1, height = 1; public FilterMode filterMode; public TextureWrapMode wrapMode; }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public partial class Texture2D : Texture
	{
		Color[] pixels = new Color[1];
		public Texture2D() { }
		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); }
		void Resize(int w, int h) { width = w; height = h; pixels = new Color[Math.Max(1, w * h)]; }
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] c) { Array.Copy(c, pixels, Math.Min(c.Length, pixels.Length)); }
		public void Apply() { }
	}
	public partial class RenderTexture : Texture { }
	public partial class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}
	public partial class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); }
		public Material() { }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public void SetColor(string n, Color c) { props[n] = c; }
		public Color GetColor(string n) { return props.TryGetValue(n, out object v) ? (Color)v : Color.white; }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public Texture GetTexture(string n) { return props.TryGetValue(n, out object v) ? (Texture)v : null; }
		public void SetFloat(string n, float f) { props[n] = f; }
		public void SetFloat(int id, float f) { props[id.ToString()] = f; }
		public float GetFloat(string n) { return props.TryGetValue(n, out object v) ? (float)v : 0; }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public void SetTextureOffset(string n, Vector2 o) { props[n + "_ST"] = o; }
		/// <summary>
		/// Always true in this stub; Unity returns false for a property that the material's shader
		/// lacks.
		/// </summary>
		public bool HasProperty(string n) { return true; }
	}
	public partial class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public void SetColor(string n, Color c) { props[n] = c; }
		public void SetColor(int id, Color c) { props[id.ToString()] = c; }
		public void SetFloat(string n, float f) { props[n] = f; }
		public void SetFloat(int id, float f) { props[id.ToString()] = f; }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public void Clear() { props.Clear(); }
	}
	public partial class Mesh : Object { public Vector3[] vertices = new Vector3[0]; public int[] triangles = new int[0]; public Vector2[] uv = new Vector2[0]; public Bounds bounds; public void RecalculateNormals() { } public void RecalculateBounds() { } }
	public partial class Font : Object { }
	public partial class TextAsset : Object { public string text = ""; public byte[] bytes = new byte[0]; }
	public partial class PhysicMaterial : Object { public float bounciness, dynamicFriction, staticFriction; }
	public partial class AudioClip : Object { public float length = 1; }
	public partial class Sprite : Object { }
	public partial class GUISkin : Object { }

	// ---- rendering ----
	public partial class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public Material sharedMaterial;
		public Material[] materials = new Material[0];
		public Material[] sharedMaterials = new Material[0];
		public bool isVisible = true;
		public bool castShadows, receiveShadows;
		public int sortingOrder;
		/// <summary>
		/// A box from the object's position and scale in this stub; Unity gives the world bounds of
		/// the drawn mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		/// <summary>
		/// Both do nothing in this stub: a block that is set is not kept, and Get leaves the block
		/// as it was, while Unity stores and copies the values.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock block) { }
		public void GetPropertyBlock(MaterialPropertyBlock block) { }
	}
	public partial class MeshRenderer : Renderer { }
	public partial class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public partial class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh; }
	public partial class LineRenderer : Renderer
	{
		public Vector3[] points = new Vector3[2];
		public bool useWorldSpace = true;
		public float startWidth, endWidth;
		public void SetVertexCount(int n) { Array.Resize(ref points, n); }
		public int positionCount { get { return points.Length; } set { SetVertexCount(value); } }
		public void SetPosition(int i, Vector3 p) { points[i] = p; }
		public void SetWidth(float a, float b) { startWidth = a; endWidth = b; }
		public void SetColors(Color a, Color b) { }
	}
	public partial class TrailRenderer : Renderer { public float time, startWidth, endWidth; public void Clear() { } }
	public partial class Light : Behaviour { public float intensity = 1, range = 10, spotAngle = 30; public Color color = Color.white; }
	public partial class GUIText : Behaviour
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public Color color = Color.white;
		public Material material = new Material();
		public Vector2 pixelOffset;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public float lineSpacing = 1;
		public FontStyle fontStyle;
	}
	public partial class GUITexture : Behaviour { public Texture texture; public Color color; public Rect pixelInset; }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public partial class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth, orthographicSize = 5, aspect = 16f / 9f;
		public bool orthographic;
		public Color backgroundColor;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
		// The first active camera tagged MainCamera, kept until it is gone, inactive or untagged (as the engine caches it).
		static Camera mainCache;
		public static Camera main { get { if (mainCache == null || !mainCache.gameObject.activeInHierarchy || mainCache.tag != "MainCamera") { GameObject g = GameObject.FindWithTag("MainCamera"); mainCache = g == null ? null : g.GetComponent<Camera>(); } return mainCache; } }
		public static Camera mainCamera { get { return main; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		// A pinhole projection: the screen's centre looks along the camera's forward.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p);
			// Ignores orthographic in this stub and projects every camera as a perspective one;
			// Unity projects orthographic cameras flat.
			float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float z = Math.Abs(local.z) < 1e-5f ? 1e-5f : local.z;
			return new Vector3(Screen.width / 2f + local.x * f / z, Screen.height / 2f + local.y * f / z, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			// orthographic: orthographicSize world units from the screen's centre to its top edge, at any depth
			if (orthographic) return transform.TransformPoint(new Vector3((s.x - Screen.width / 2f) * orthographicSize / (Screen.height / 2f), (s.y - Screen.height / 2f) * orthographicSize / (Screen.height / 2f), s.z));
			float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return transform.TransformPoint(new Vector3((s.x - Screen.width / 2f) * s.z / f, (s.y - Screen.height / 2f) * s.z / f, s.z));
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1));
			return new Ray(transform.position, far - transform.position) { fromPointer = true };
		}
		public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(new Vector3(v.x * Screen.width, v.y * Screen.height, 0)); }
	}

	// ---- audio ----
	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time, spatialBlend, minDistance = 1, maxDistance = 500, panStereo, dopplerLevel = 1;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume;
		bool playing;
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// In this stub isPlaying becomes true with any clip and stays true until Stop or Pause; in
		/// Unity a clip that does not loop stops playing when it ends.
		/// </summary>
		public void Play() { playing = clip != null; time = 0; }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p, float v) { }
	}
	public partial class AudioListener : Behaviour { public static float volume = 1; public static bool pause; }
	public enum AudioSpeakerMode { Raw, Mono, Stereo, Quad, Surround, Mode5point1, Mode7point1, Prologic }
	public static partial class AudioSettings { public static AudioSpeakerMode speakerMode = AudioSpeakerMode.Stereo; public static AudioSpeakerMode driverCapabilities = AudioSpeakerMode.Stereo; }

	// ---- animation and particles ----
	public partial class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1;
		public bool applyRootMotion;
		public static int StringToHash(string name) { return name.GetHashCode(); }
		/// <summary>
		/// A trigger stays set in this stub until ResetTrigger; Unity clears it once a transition
		/// consumes it.
		/// </summary>
		public void SetTrigger(string n) { parameters[n] = true; }
		public void SetTrigger(int id) { parameters[id.ToString()] = true; }
		public void ResetTrigger(string n) { parameters.Remove(n); }
		public void SetBool(string n, bool v) { parameters[n] = v; }
		/// <summary>
		/// A value set by hash is kept under the number's text and a value set by name under the
		/// name, so the two never meet here, unlike Unity, where both reach the same parameter.
		/// </summary>
		public void SetBool(int id, bool v) { parameters[id.ToString()] = v; }
		public bool GetBool(string n) { return parameters.TryGetValue(n, out object v) && (bool)v; }
		public void SetFloat(string n, float v) { parameters[n] = v; }
		public void SetFloat(int id, float v) { parameters[id.ToString()] = v; }
		public float GetFloat(string n) { return parameters.TryGetValue(n, out object v) ? (float)v : 0; }
		public void SetInteger(string n, int v) { parameters[n] = v; }
		public int GetInteger(string n) { return parameters.TryGetValue(n, out object v) ? (int)v : 0; }
		public void Play(string state) { }
		public void Play(string state, int layer, float t) { }
		public void CrossFade(string state, float t) { }
		public void Rebind() { }
	}
	public partial class AnimationState { public float time, speed = 1, normalizedTime, length = 1; public WrapMode wrapMode; public string name; }
	public partial class AnimationClip : Object { public float length = 1; }
	public partial class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		bool playing;
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// Each read gives a new state in this stub, so a speed or time set on it is lost; Unity
		/// gives the clip's own state.
		/// </summary>
		public AnimationState this[string n] { get { return new AnimationState { name = n }; } }
		public bool Play() { playing = true; return true; }
		public bool Play(string n) { playing = true; return true; }
		public void CrossFade(string n) { playing = true; }
		public void CrossFade(string n, float t) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(string n) { playing = false; }
		public void Rewind() { }
		public void Sample() { }
	}
	public partial class ParticleSystem : Component
	{
		bool playing;
		public float startSize = 1, startSpeed = 1, startLifetime = 1, emissionRate = 10, playbackSpeed = 1, time, duration = 1, gravityModifier;
		public Color startColor = Color.white;
		public bool loop = true, enableEmission = true, playOnAwake = true;
		public int maxParticles = 1000;
		/// <summary>
		/// Always 0 here, whatever was played or emitted.
		/// </summary>
		public int particleCount { get { return 0; } }
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		public void Simulate(float t) { }
	}

	// ---- physics ----
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public partial class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool useGravity = true, isKinematic, freezeRotation, detectCollisions = true;
		public RigidbodyConstraints constraints;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		/// <summary>
		/// Changes velocity at once in this stub; Unity applies forces at the next physics step.
		/// </summary>
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += f * Time.fixedDeltaTime / mass; break;
				case ForceMode.Acceleration: velocity += f * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += f / mass; break;
				default: velocity += f; break;
			}
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddRelativeForce(Vector3 f) { AddForce(transform.TransformDirection(f)); }
		public void AddRelativeForce(Vector3 f, ForceMode mode) { AddForce(transform.TransformDirection(f), mode); }
		public void AddTorque(Vector3 t) { if (!isKinematic) angularVelocity += t * Time.fixedDeltaTime / mass; }
		public void AddTorque(Vector3 t, ForceMode mode) { if (!isKinematic) angularVelocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? t / (mode == ForceMode.Impulse ? mass : 1) : t * Time.fixedDeltaTime / mass; }
		public void AddExplosionForce(float force, Vector3 at, float radius) { AddExplosionForce(force, at, radius, 0, ForceMode.Force); }
		public void AddExplosionForce(float force, Vector3 at, float radius, float up) { AddExplosionForce(force, at, radius, up, ForceMode.Force); }
		public void AddExplosionForce(float force, Vector3 at, float radius, float up, ForceMode mode)
		{
			Vector3 d = transform.position - at;
			float m = d.magnitude;
			if (radius > 0 && m > radius) return;
			float scale = radius > 0 ? 1 - m / radius : 1;
			AddForce((d.normalized + Vector3.up * up).normalized * force * scale, mode);
		}
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion q) { transform.rotation = q; }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { }
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material, sharedMaterial;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public Vector3 ClosestPointOnBounds(Vector3 p) { return bounds.ClosestPoint(p); }
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public partial class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
	public partial class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2; public int direction = 1; }
	public partial class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }
	public partial class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2, slopeLimit = 45, stepOffset = 0.3f, skinWidth = 0.08f;
		public Vector3 center, velocity;
		/// <summary>
		/// Holds only what the game sets, since no move in this stub changes it; Unity updates it
		/// on each Move.
		/// </summary>
		public bool isGrounded;
		public CollisionFlags collisionFlags;
		// Nothing blocks movement here: the move is applied whole.
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
			return CollisionFlags.None;
		}
		public bool SimpleMove(Vector3 speed) { speed.y = 0; Move(speed * Time.deltaTime); return isGrounded; }
	}
	public partial class ControllerColliderHit
	{
		public ControllerColliderHit(Collider c, Vector3 p) { collider = c; point = p; }
		public Collider collider;
		public Vector3 point, normal, moveDirection;
		public float moveLength;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public CharacterController controller;
	}
	public partial struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}
	public partial class Collision
	{
		public Collision() { }
		public Collision(Collider other, Vector3 at, Rigidbody body)
		{
			collider = other;
			rigidbody = body;
			contacts = new[] { new ContactPoint { point = at, normal = Vector3.up, otherCollider = other } };
		}
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
	public partial struct RaycastHit
	{
		public Vector3 point, normal, barycentricCoordinate;
		public float distance;
		public Collider collider;
		public Vector2 textureCoord;
		public int triangleIndex;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		public const int IgnoreRaycastLayer = 4;
		static readonly HashSet<long> ignored = new HashSet<long>();

		// Only a ray from the mouse hits anything: the object under the host's pointer.
		static bool Hit(Ray ray, float maxDistance, int mask, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			GameObject t = Engine.pointerTarget;
			if (!ray.fromPointer || t == null || !t.activeInHierarchy) return false;
			Collider c = t.GetComponent<Collider>();
			// A ray from the pointer hits the target even when it points elsewhere: the hit point
			// is the target's position and the distance is measured straight to it, unlike Unity,
			// which casts the ray.
			if (c == null || !c.enabled || (mask & (1 << t.layer)) == 0) return false;
			float d = Vector3.Distance(ray.origin, t.transform.position);
			if (d > maxDistance) return false;
			hit = new RaycastHit { collider = c, point = t.transform.position, distance = d, normal = -ray.direction };
			return true;
		}
		public static bool Raycast(Ray ray) { return Hit(ray, Mathf.Infinity, -1, out _); }
		public static bool Raycast(Ray ray, float d) { return Hit(ray, d, -1, out _); }
		public static bool Raycast(Ray ray, float d, int mask) { return Hit(ray, d, mask, out _); }
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Hit(ray, Mathf.Infinity, -1, out hit); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float d) { return Hit(ray, d, -1, out hit); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float d, int mask) { return Hit(ray, d, mask, out hit); }
		// A ray from a point meets the colliders' boxes (ExtraEnemies.cs: Cast).
		public static bool Raycast(Vector3 origin, Vector3 dir) { return Cast(origin, dir, Mathf.Infinity, DefaultRaycastLayers, out _); }
		public static bool Raycast(Vector3 origin, Vector3 dir, float d) { return Cast(origin, dir, d, DefaultRaycastLayers, out _); }
		public static bool Raycast(Vector3 origin, Vector3 dir, float d, int mask) { return Cast(origin, dir, d, mask, out _); }
		public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit) { return Cast(origin, dir, Mathf.Infinity, DefaultRaycastLayers, out hit); }
		public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float d) { return Cast(origin, dir, d, DefaultRaycastLayers, out hit); }
		public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float d, int mask) { return Cast(origin, dir, d, mask, out hit); }
		public static RaycastHit[] RaycastAll(Ray ray) { return Hit(ray, Mathf.Infinity, -1, out RaycastHit h) ? new[] { h } : new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float d) { return Hit(ray, d, -1, out RaycastHit h) ? new[] { h } : new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float d, int mask) { return Hit(ray, d, mask, out RaycastHit h) ? new[] { h } : new RaycastHit[0]; }
		/// <summary>
		/// Always empty in this stub, even where Raycast from the same origin hits; Unity returns
		/// every collider on the ray.
		/// </summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 dir, float d) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 dir, float d, int mask) { return new RaycastHit[0]; }
		/// <summary>
		/// CapsuleCast and Linecast never hit in this stub; Unity tests them against the scene's
		/// colliders.
		/// </summary>
		public static bool CapsuleCast(Vector3 p1, Vector3 p2, float r, Vector3 dir, out RaycastHit hit, float d) { hit = default(RaycastHit); return false; }
		public static bool CapsuleCast(Vector3 p1, Vector3 p2, float r, Vector3 dir, out RaycastHit hit, float d, int mask) { hit = default(RaycastHit); return false; }
		public static bool Linecast(Vector3 a, Vector3 b) { return false; }
		public static bool Linecast(Vector3 a, Vector3 b, out RaycastHit hit) { hit = default(RaycastHit); return false; }
		public static bool Linecast(Vector3 a, Vector3 b, int mask) { return false; }
		// Colliders whose object's position lies within the sphere.
		public static Collider[] OverlapSphere(Vector3 p, float r) { return OverlapSphere(p, r, -1); }
		public static Collider[] OverlapSphere(Vector3 p, float r, int mask)
		{
			// Tests each collider's bounds box rather than its shape, and for every collider but
			// BoxCollider that box is the object's position and scale; Unity tests the real shape.
			return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>()
				.Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0 && (c.bounds.ClosestPoint(p) - p).sqrMagnitude <= r * r).ToArray();
		}
		public static void IgnoreLayerCollision(int a, int b) { IgnoreLayerCollision(a, b, true); }
		public static void IgnoreLayerCollision(int a, int b, bool ignore) { long k = Math.Min(a, b) * 64L + Math.Max(a, b); if (ignore) ignored.Add(k); else ignored.Remove(k); }
		/// <summary>
		/// These do nothing in this stub; Unity stops the two colliders from touching.
		/// </summary>
		public static void IgnoreCollision(Collider a, Collider b) { }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }
	}

	// ---- screen, application, settings ----
	public static partial class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen, showCursor = true, lockCursor;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}
	public enum CursorMode { Auto, ForceSoftware }
	public enum CursorLockMode { None, Locked, Confined }
	public static partial class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
		public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) { }
	}
	public static partial class QualitySettings { public static int vSyncCount = 1; public static int antiAliasing; }
	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor }
	public static partial class Application
	{
		/// <summary>
		/// A folder named persistent in the working directory, made on each read; Unity gives a
		/// per-user folder.
		/// </summary>
		public static string persistentDataPath { get { string p = Path.Combine(Directory.GetCurrentDirectory(), "persistent"); Directory.CreateDirectory(p); return p; } }
		public static string dataPath { get { string p = Path.Combine(Directory.GetCurrentDirectory(), "data"); Directory.CreateDirectory(p); return p; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static void Quit() { Debug.Log("Application.Quit"); Engine.RequestQuit(); }
		// One scene only: loading a level is reported and leaves the scene as it is.
		public static void LoadLevel(int index) { Debug.Log("Application.LoadLevel " + index); }
		public static void LoadLevel(string name) { Debug.Log("Application.LoadLevel " + name); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	/// <summary>Preferences kept in a file in the working directory.</summary>
	public static partial class PlayerPrefs
	{
		/// <summary>
		/// Nothing reaches the file until Save in this stub; Unity also writes the file when the
		/// application quits.
		/// </summary>
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath)) { int i = line.IndexOf('='); if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1); }
				}
				return values;
			}
		}
		public static void SetInt(string k, int v) { Values[k] = "i" + v.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string k, float v) { Values[k] = "f" + v.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string k, string v) { Values[k] = "s" + v.Replace("\n", "\\n"); }
		public static int GetInt(string k, int d = 0) { return Values.TryGetValue(k, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : d; }
		public static float GetFloat(string k, float d = 0) { return Values.TryGetValue(k, out string v) && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : d; }
		public static string GetString(string k, string d = "") { return Values.TryGetValue(k, out string v) && v[0] == 's' ? v.Substring(1).Replace("\\n", "\n") : d; }
		public static bool HasKey(string k) { return Values.ContainsKey(k); }
		public static void DeleteKey(string k) { Values.Remove(k); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value)); }
		/// <summary>Forgets what is in memory, so that the next read comes from the file (a restart).</summary>
		public static void Reload() { values = null; }
	}

	/// <summary>Assets by path: a blank placeholder of the asked type.</summary>
	public static partial class Resources
	{
		/// <summary>
		/// Ignores the kept assets and gives a plain Object; Unity loads the asset at the path or
		/// returns null.
		/// </summary>
		public static Object Load(string path) { return new Object { name = path }; }
		/// <summary>
		/// Never null in this stub: a path with no asset of the type gives a new blank object of
		/// that type, named by the path, where Unity returns null.
		/// </summary>
		public static Object Load(string path, Type type) { if (assets.TryGetValue(path, out Object a) && type.IsInstanceOfType(a)) return a; Object o = (Object)Activator.CreateInstance(type, true); o.name = path; return o; }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
	public partial class AsyncOperation : YieldInstruction { public bool isDone = true; public float progress = 1; }

	public static partial class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		// A text area drawn this frame takes the text typed this frame (a backspace deletes).
		public static string TextArea(Rect r, string text)
		{
			foreach (char c in Input.inputString) text = c == '\b' ? (text.Length > 0 ? text.Substring(0, text.Length - 1) : text) : text + c;
			return text;
		}
		public static string TextField(Rect r, string text) { return TextArea(r, text); }
		public static void Label(Rect r, string text) { }
		/// <summary>
		/// Never clicked in this stub; Unity returns true on the frame the button is clicked.
		/// </summary>
		public static bool Button(Rect r, string text) { return false; }
		public static void DrawTexture(Rect r, Texture t) { }
	}
	public static partial class Graphics { public static void Blit(Texture a, RenderTexture b) { } }

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
