// Stand-in for the Unity engine's built-in components and assets (UnityEngine): an Animator that
// stores its parameters, physics queries by plain geometry, and plain holders of what is set on
// audio, renderers, text meshes and gizmos. Nothing is animated, simulated or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Hips,
        Spine,
        Chest,
        Neck,
        Head,
        LeftHand,
        RightHand,
        LeftFoot,
        RightFoot
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        private readonly string _state;

        internal AnimatorStateInfo(string state) { _state = state; }

        public bool IsName(string name) { return _state == name; }
    }

    /// <summary>Keeps its parameters; the state playing on a layer is what the host set.</summary>
    public class Animator : Behaviour
    {
        internal readonly Dictionary<int, string> States = new Dictionary<int, string>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        private readonly Dictionary<HumanBodyBones, Transform> _bones = new Dictionary<HumanBodyBones, Transform>();

        public bool applyRootMotion { get; set; } = true;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public Vector3 rootPosition { get { return transform.position; } }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        /// <summary>
        /// Any name is stored and read back here, unlike Unity, which warns and ignores a parameter
        /// that the controller does not define.
        /// </summary>
        public void SetFloat(string name, float value) { _floats[name] = value; }

        /// <summary>Moves toward the value by the share of the damp time that deltaTime covers.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            var current = GetFloat(name);
            _floats[name] = dampTime > 0f ? current + (value - current) * Mathf.Clamp01(deltaTime / dampTime) : value;
        }

        public void SetBool(string name, bool value) { _bools[name] = value; }

        /// <summary>
        /// The trigger stays true because no transition consumes it here, unlike Unity, which
        /// resets a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { _bools[name] = true; }

        public void SetInteger(string name, int value) { _ints[name] = value; }

        /// <summary>A child transform per bone, made at the body's origin on first use.</summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            Transform bone;
            // A missing bone is created here, so this never gives null, unlike Unity, which
            // returns null for a non-humanoid rig or an unmapped bone.
            if (!_bones.TryGetValue(humanBoneId, out bone) || bone == null)
            {
                bone = new GameObject(humanBoneId.ToString()).transform;
                bone.parent = transform;
                bone.localPosition = Vector3.zero;
                bone.localRotation = Quaternion.identity;
                _bones[humanBoneId] = bone;
            }
            return bone;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state;
            States.TryGetValue(layerIndex, out state);
            return new AnimatorStateInfo(state);
        }

        /// <summary>
        /// Both look-at methods have empty bodies here, while in Unity they set head and body IK
        /// that takes effect inside OnAnimatorIK.
        /// </summary>
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
        {
        }

        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
        }
    }

    /// <summary>
    /// Queries over the objects that carry an enabled CharacterController, taken as points, and the
    /// ground plane y = 0. Layers are not modelled, so a layer mask filters nothing.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, float maxDistance)
        {
            var ground = ray.direction.y < 0f && ray.origin.y >= 0f && ray.origin.y / -ray.direction.y <= maxDistance;
            return ground || Cast(ray, 0f, maxDistance).Length > 0;
        }

        /// <summary>Every body whose position lies within radius of the cast segment, nearest first.</summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(ray, radius, maxDistance);
        }

        private static RaycastHit[] Cast(Ray ray, float radius, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (var body in Object.FindObjectsOfType<CharacterController>().Where(c => c.enabled))
            {
                var position = body.transform.position;
                var along = Mathf.Clamp(Vector3.Dot(position - ray.origin, ray.direction), 0f, maxDistance);
                var nearest = ray.origin + ray.direction * along;
                if ((position - nearest).magnitude <= radius)
                    hits.Add(new RaycastHit { transform = body.transform, point = nearest, normal = -ray.direction, distance = along });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    public class CharacterController : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Logs a line instead of playing the clip, unlike Unity, which plays it through the source
        /// and logs nothing.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("AudioSource.PlayOneShot " + (clip == null ? "null" : clip.name) + " on " + name);
        }
    }

    public class Material : Object
    {
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public Color color { get; set; }
    }

    /// <summary>Editor drawing: each shape is logged.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size) { Draw("DrawCube", center, size.ToString()); }

        public static void DrawSphere(Vector3 center, float radius) { Draw("DrawSphere", center, radius.ToString()); }

        public static void DrawWireCube(Vector3 center, Vector3 size) { Draw("DrawWireCube", center, size.ToString()); }

        public static void DrawWireSphere(Vector3 center, float radius) { Draw("DrawWireSphere", center, radius.ToString()); }

        private static void Draw(string shape, Vector3 center, string size)
        {
            Debug.Log("Gizmos." + shape + " at " + center + " size " + size);
        }
    }
}
