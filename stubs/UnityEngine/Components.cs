// Stand-in for the Unity engine: the built-in components src/ uses, and Mesh.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        VelocityChange
    }

    /// <summary>Moved by the engine's physics step after FixedUpdate.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public bool freezeRotation;
        public float mass = 1;

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Force ? force / mass * Time.deltaTime : force;
        }
    }

    /// <summary>A box of the given size around its object's position.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public Collider collider { get; }
        public Transform transform => collider.transform;

        internal Collision(Collider collider)
        {
            this.collider = collider;
        }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
    }

    public class Camera : Component
    {
    }

    public class AudioSource : Component
    {
        /// <summary>True once Play was called: the stand-in plays no sound.</summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
