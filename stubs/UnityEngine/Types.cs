// A plain stand-in of the Unity engine, not Unity's code: the maths and the components that the game's scripts
// call, written from those callers. No physics, no renderer, no sound: they only keep their values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public float sqrMagnitude => x * x + y * y + z * z;

        public float magnitude => (float) Math.Sqrt(sqrMagnitude);

        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>The shortest turn from one direction to the other.</summary>
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            var q = new Quaternion(from.y * to.z - from.z * to.y, from.z * to.x - from.x * to.z, from.x * to.y - from.y * to.x,
                from.magnitude * to.magnitude + from.x * to.x + from.y * to.y + from.z * to.z);
            var length = (float) Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int) Math.Ceiling(f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float Range(float min, float max) => min + (float) random.NextDouble() * (max - min);
    }

    public class Camera : Component
    {
        /// <summary>The first active camera of the running scene.</summary>
        public static Camera main => Engine.objects.Where(o => o.InScene && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public static class RectTransformUtility
    {
        /// <summary>A plain 800x600 screen seen from straight above the camera, 10 pixels a unit.</summary>
        public static Vector2 WorldToScreenPoint(Camera camera, Vector3 point)
        {
            var eye = camera.transform.position;
            return new Vector2(400 + (point.x - eye.x) * 10, 300 + (point.z - eye.z) * 10);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>A unit mass: the force over one frame changes the velocity.</summary>
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    public class Collider : Component
    {
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        /// <summary>(host) What the other body hit, touching at that point.</summary>
        public Collision(Transform transform, Vector3 point)
        {
            this.transform = transform;
            contacts = new[] { new ContactPoint { point = point } };
        }

        public Transform transform { get; }

        public ContactPoint[] contacts { get; }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
        public Sprite sprite;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class Animator : Component
    {
        // Replaced, not changed, on each set, so that an instantiated copy never shares its values.
        private Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value) => integers = new Dictionary<string, int>(integers) { [name] = value };

        /// <summary>(host) The value last set, else 0.</summary>
        public int GetInteger(string name) => integers.TryGetValue(name, out var value) ? value : 0;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        /// <summary>(host) Set by Play, cleared by Stop.</summary>
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
    }

    public class Text : Component
    {
        public string text;
    }
}
