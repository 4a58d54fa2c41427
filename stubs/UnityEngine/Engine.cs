// Stand-in for the Unity engine: the frame loop and physics step that the host calls a frame at a time.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly Dictionary<(System.Type, string), MethodInfo> _messages = new Dictionary<(System.Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        /// <summary>One frame of 0.02 s: Awake and Start, FixedUpdate, physics, Update, coroutines, then a pending scene load.</summary>
        public static void Step()
        {
            StartNew();
            // Exactly one FixedUpdate and one physics step run per frame here, unlike Unity, where
            // the number of fixed steps in a frame varies with the frame's length.
            Send("FixedUpdate");
            Simulate();
            Send("Update");
            foreach (var entry in coroutines.ToArray())
            {
                // Each routine advances once per frame, whatever it yielded, so a yielded
                // WaitForSeconds or other instruction is not waited on, unlike Unity.
                if (entry.owner.destroyed || !entry.owner.gameObject.Runs || !entry.routine.MoveNext())
                {
                    coroutines.Remove(entry);
                }
            }
            if (SceneManager.LoadPending())
            {
                StartNew();
            }
        }

        /// <summary>Destroys every object and clears what the frames and the static parts keep, for a fresh start.</summary>
        public static void Reset()
        {
            Clear();
            SceneManager.Reset();
            Input.Reset();
            Time.timeScale = 1;
            Application.hasQuit = false;
        }

        internal static void Clear()
        {
            foreach (var gameObject in objects.ToArray())
            {
                Object.Destroy(gameObject);
            }
            coroutines.Clear();
            _touching.Clear();
        }

        static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

        static bool Receives(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.Runs;

        // Awake for new or newly active components, then Start before their first update; again while Start makes more.
        static void StartNew()
        {
            bool any;
            do
            {
                any = false;
                foreach (var behaviour in Behaviours().Where(b => !b.awoken))
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake", null);
                    any = true;
                }
                foreach (var behaviour in Behaviours().Where(b => !b.started && b.awoken))
                {
                    if (Receives(behaviour))
                    {
                        behaviour.started = true;
                        Call(behaviour, "Start", null);
                        any = true;
                    }
                }
            } while (any);
        }

        static void Send(string message)
        {
            foreach (var behaviour in Behaviours().Where(b => b.started))
            {
                if (Receives(behaviour))
                {
                    Call(behaviour, message, null);
                }
            }
        }

        static void Send(GameObject gameObject, string message, object argument)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (Receives(behaviour))
                {
                    Call(behaviour, message, argument);
                }
            }
        }

        // Messages are found by name, private ones too.
        static void Call(MonoBehaviour behaviour, string message, object argument)
        {
            var key = (behaviour.GetType(), message);
            if (!_messages.TryGetValue(key, out var method))
            {
                method = _messages[key] = key.Item1.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            }
            method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
        }

        static void Simulate()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (body.useGravity)
                {
                    body.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
                }
                body.transform.position += body.velocity * Time.deltaTime;
            }

            var boxes = Object.FindObjectsOfType<Collider>().Where(c => c.enabled)
                .Select(c => (collider: c, position: c.transform.position, body: c.GetComponent<Rigidbody>())).ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i];
                    var b = boxes[j];
                    // As in the engine, only pairs with a rigidbody meet, and an object does not meet itself.
                    if ((a.body == null && b.body == null) || a.collider.gameObject == b.collider.gameObject || !Overlap(a.position, a.collider.size, b.position, b.collider.size))
                    {
                        continue;
                    }
                    touching.Add((a.collider, b.collider));
                    // A pair that was already touching last frame gets no further message; this
                    // stub never sends the Stay or Exit messages that Unity sends.
                    if (_touching.Contains((a.collider, b.collider)))
                    {
                        continue;
                    }
                    if (a.collider.isTrigger || b.collider.isTrigger)
                    {
                        Send(a.collider.gameObject, "OnTriggerEnter", b.collider);
                        Send(b.collider.gameObject, "OnTriggerEnter", a.collider);
                    }
                    else
                    {
                        var aVelocity = a.body?.velocity ?? Vector3.zero;
                        var bVelocity = b.body?.velocity ?? Vector3.zero;
                        Send(a.collider.gameObject, "OnCollisionEnter", new Collision(b.collider));
                        Send(b.collider.gameObject, "OnCollisionEnter", new Collision(a.collider));
                        Strike(a.body, b.body, bVelocity);
                        Strike(b.body, a.body, aVelocity);
                    }
                }
            }
            _touching = touching;
        }

        // A still body takes on the velocity of the body that struck it, so the carpet can knock a vase away;
        // a body that strikes a collider without a rigidbody stops, as at a wall.
        static void Strike(Rigidbody body, Rigidbody other, Vector3 otherVelocity)
        {
            if (body != null && !body.isKinematic && (other == null || body.velocity.magnitude == 0))
            {
                // Overlapping bodies are never pushed out of each other's boxes here, unlike
                // Unity's physics, which separates contacts; only velocity changes.
                body.velocity = otherVelocity;
            }
        }

        static bool Overlap(Vector3 a, Vector3 aSize, Vector3 b, Vector3 bSize)
        {
            // Boxes are compared along the world axes, ignoring rotation and scale, whereas
            // Unity's colliders turn and scale with their object.
            return Mathf.Abs(a.x - b.x) * 2 < aSize.x + bSize.x && Mathf.Abs(a.y - b.y) * 2 < aSize.y + bSize.y && Mathf.Abs(a.z - b.z) * 2 < aSize.z + bSize.z;
        }
    }
}
