// Stand-in for the Unity engine's built-in components and assets: Camera, Renderer, Material, textures,
// TextMesh, colliders, Rigidbody, CharacterController, Animator, AudioSource and AudioClip. Nothing is drawn
// or heard: a camera maps screen and world, a renderer is visible in front of the main camera, a character
// controller moves its transform over flat ground at height 0, an animator's state comes from its controller.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                return Engine.SceneObjects()
                    .Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Camera>())
                    .FirstOrDefault(c => c != null && c.enabled);
            }
        }

        private float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        private float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (2 * position.x / Screen.width - 1) * TanHalfFov * Aspect;
            float y = (2 * position.y / Screen.height - 1) * TanHalfFov;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = p.x / (p.z * TanHalfFov * Aspect);
            float y = p.y / (p.z * TanHalfFov);
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, p.z);
        }

        /// <summary>
        /// Render draws nothing in this stub, unlike Unity, which renders the camera's view, into
        /// its target texture when one is set.
        /// </summary>
        public void Render()
        {
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Create allocates nothing and always returns true in this stub; Unity creates the texture
        /// on the graphics device and returns false if that fails.
        /// </summary>
        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material sharedMaterial;

        /// <summary>
        /// Visible here means the object's position lies in front of the main camera within its far
        /// clip distance; Unity instead tests the renderer's bounds against the full view of any
        /// camera.
        /// </summary>
        public bool isVisible
        {
            get
            {
                Camera camera = Camera.main;
                if (camera == null || !enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Vector3 toObject = transform.position - camera.transform.position;
                return Vector3.Dot(toObject, camera.transform.forward) > 0 && toObject.magnitude <= camera.farClipPlane;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public struct Bounds
    {
        public Vector3 min;
        public Vector3 max;

        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = 0;
            float far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 p = transform.TransformPoint(corner);
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds { min = min, max = max };
            }
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public bool isGrounded { get; private set; }

        /// <summary>
        /// Move in this stub meets no colliders and only stops at height 0, where it sets
        /// isGrounded; Unity's Move slides along colliders it hits and returns collision flags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0;
            if (isGrounded)
            {
                p.y = 0;
            }
            transform.position = p;
        }
    }

    public class ControllerColliderHit
    {
        public ControllerColliderHit(CharacterController controller, Collider collider)
        {
            this.controller = controller;
            this.collider = collider;
        }

        public CharacterController controller { get; private set; }
        public Collider collider { get; private set; }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 force;

        /// <summary>
        /// AddForce only adds to a field in this stub; in Unity it feeds the physics step and
        /// changes the body's velocity.
        /// </summary>
        public void AddForce(Vector3 value)
        {
            force = force + value;
        }
    }

    // The controller asset: which integer parameter picks the state, and the state's name for each value.
    public class RuntimeAnimatorController : Object
    {
        public string m_parameter;
        public Dictionary<int, string> m_states = new Dictionary<int, string>();
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;

        public bool IsName(string name)
        {
            return m_name != null && (name == m_name || name == "Base Layer." + m_name);
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> m_integers = new Dictionary<string, int>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool applyRootMotion;

        public void SetInteger(string name, int value)
        {
            m_integers[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return m_integers.TryGetValue(name, out value) ? value : 0;
        }

        /// <summary>
        /// The layer index is ignored in this stub, unlike Unity, which reports that layer's state;
        /// the name is the controller's table entry for the current value of its parameter.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (runtimeAnimatorController != null)
            {
                runtimeAnimatorController.m_states.TryGetValue(GetInteger(runtimeAnimatorController.m_parameter), out info.m_name);
            }
            return info;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            // PlayClipAtPoint only logs the clip's name here; Unity creates a temporary audio
            // source at that point and plays the clip.
            Debug.Log("PlayClipAtPoint: " + (clip == null ? "(no clip)" : clip.name));
        }
    }
}
