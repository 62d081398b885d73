// Stand-in for the game engine's built-in components (UnityEngine): the orthographic camera, plain
// 2D physics, meshes and the ray test against them, renderers, particles, animators and gizmos.
using System.Collections.Generic;
using System.Linq;
using Numerics = System.Numerics;

namespace UnityEngine {
	public enum TransparencySortMode { Default, Perspective, Orthographic }

	public enum TextAnchor { LowerCenter, MiddleCenter }

	// A plain orthographic camera looking along +z.
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public TransparencySortMode transparencySortMode;

		public static Camera main {
			get { return Engine.objects.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c); }
		}

		public float aspect {
			get { return (float)Screen.width / Screen.height; }
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 d = position - transform.position;
			return new Vector3(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, p.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z + position.z);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			// Always points along +z from the screen point, ignoring the camera's rotation,
			// whereas Unity uses the camera's forward direction.
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), Vector3.forward);
		}
	}

	public static class Physics {
		// Tests the ray against the meshes in the scene; the hit's textureCoord is the mesh's uv at
		// the nearest hit point.
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			Numerics.Vector3 o = N(ray.origin), d = N(ray.direction);
			// Every active object with a MeshFilter mesh can be hit here, whereas Unity tests
			// colliders only and fills in textureCoord for a MeshCollider.
			foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy)) {
				Mesh mesh = g.GetComponent<MeshFilter>()?.mesh;
				if (mesh == null) {
					continue;
				}
				Numerics.Vector3[] v = mesh.vertices.Select(p => N(g.transform.TransformPoint(p))).ToArray();
				int[] t = mesh.triangles;
				for (int i = 0; i + 2 < t.Length; i += 3) {
					Numerics.Vector3 e1 = v[t[i + 1]] - v[t[i]], e2 = v[t[i + 2]] - v[t[i]], p = Numerics.Vector3.Cross(d, e2);
					float det = Numerics.Vector3.Dot(e1, p);
					if (System.Math.Abs(det) < 1e-9f) {
						continue;
					}
					Numerics.Vector3 s = o - v[t[i]], q = Numerics.Vector3.Cross(s, e1);
					float a = Numerics.Vector3.Dot(s, p) / det, b = Numerics.Vector3.Dot(d, q) / det, dist = Numerics.Vector3.Dot(e2, q) / det;
					if (a >= 0 && b >= 0 && a + b <= 1 && dist >= 0 && dist < nearest) {
						nearest = dist;
						hit.textureCoord = mesh.uv[t[i]] * (1 - a - b) + mesh.uv[t[i + 1]] * a + mesh.uv[t[i + 2]] * b;
					}
				}
			}
			return nearest < float.MaxValue;
		}

		static Numerics.Vector3 N(Vector3 v) {
			return new Numerics.Vector3(v.x, v.y, v.z);
		}
	}

	// Plain physics: each frame the forces change the velocities and the velocities move the
	// transform, slowed by drag; no collision solving.
	public class Rigidbody2D : Component {
		Vector2 force;
		float torque;

		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;

		public void AddForce(Vector2 force) {
			this.force += force;
		}

		public void AddTorque(float torque) {
			this.torque += torque;
		}

		/// <summary>
		/// No gravity acts here, whereas a Unity Rigidbody2D falls under gravity unless its
		/// gravityScale is 0.
		/// </summary>
		internal void Step(float dt) {
			if (!isKinematic) {
				velocity = (velocity + force / mass * dt) / (1 + drag * dt);
				// Torque is divided by mass here, whereas Unity divides by the body's rotational
				// inertia.
				angularVelocity = (angularVelocity + torque / mass * dt) / (1 + angularDrag * dt);
				transform.position += (Vector3)(velocity * dt);
				transform.Rotate(new Vector3(0, 0, angularVelocity * dt));
			}
			force = Vector2.zero;
			torque = 0;
		}
	}

	public class Collider2D : Behaviour {
	}

	public class PolygonCollider2D : Collider2D {
		public Vector2[] points = new Vector2[0];
	}

	// What the host tells an object that it hit: the other object's collider.
	public class Collision2D {
		public Collider2D collider;

		public Collision2D(Collider2D collider) {
			this.collider = collider;
		}

		public GameObject gameObject {
			get { return collider.gameObject; }
		}

		public Transform transform {
			get { return collider.transform; }
		}

		public Rigidbody2D rigidbody {
			get { return collider.rigidbody2D; }
		}
	}

	// Joints hold their values; a hinge's motor turns its jointAngle in the physics step.
	public class Joint2D : Behaviour {
		public Rigidbody2D connectedBody;
	}

	public struct JointMotor2D {
		public float motorSpeed;
		public float maxMotorTorque;
	}

	public class HingeJoint2D : Joint2D {
		public JointMotor2D motor;
		public bool useMotor;
		public float jointAngle;
	}

	public class SpringJoint2D : Joint2D {
		public float distance;
		public float dampingRatio;
		public float frequency;
	}

	public class DistanceJoint2D : Joint2D {
		public float distance;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public Bounds bounds {
			// Computed from the vertices on every read, so RecalculateBounds has no work, whereas
			// Unity keeps stored bounds that it refreshes.
			get {
				return new Bounds {
					min = new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z)),
					max = new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z))
				};
			}
		}

		public void RecalculateNormals() {
		}

		public void RecalculateBounds() {
		}

		public void Optimize() {
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Renderer : Component {
		internal bool seen;
	}

	public class MeshRenderer : Renderer {
		public Material material;
	}

	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count) {
			positions = new Vector3[count];
		}

		public void SetPosition(int index, Vector3 position) {
			positions[index] = position;
		}
	}

	public class Shader : Object {
		public static Shader Find(string name) {
			// Any name gives a new Shader here, whereas Unity returns null for a shader it cannot
			// find.
			return new Shader { name = name };
		}
	}

	public class Material : Object {
		public Shader shader;
		public Color color = Color.white;

		public Material(Shader shader) {
			this.shader = shader;
		}
	}

	// Art is not rebuilt: a sprite is a blank placeholder.
	public class Sprite : Object {
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public bool isStopped {
			get { return !isPlaying; }
		}

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	// Keeps its parameters and the last state it was told to play.
	public class Animator : Behaviour {
		Dictionary<string, object> parameters;

		public string playing;

		public void SetBool(string name, bool value) {
			(parameters ??= new Dictionary<string, object>())[name] = value;
		}

		public bool GetBool(string name) {
			return parameters != null && parameters.TryGetValue(name, out object v) && (bool)v;
		}

		public void SetFloat(string name, float value) {
			(parameters ??= new Dictionary<string, object>())[name] = value;
		}

		public void Play(string stateName) {
			playing = stateName;
		}
	}

	public class CanvasGroup : Behaviour {
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	// Editor drawing: nothing to do outside the editor.
	public static class Gizmos {
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to) {
		}

		public static void DrawWireSphere(Vector3 center, float radius) {
		}
	}
}
