// Stand-in for the Unity engine, not the engine: camera, sound, 2D physics bodies and colliders, UI slider and audio mixer.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9;

        /// <summary>Orthographic: (0, 0) is the view's bottom left, (1, 1) its top right; z is the depth in front.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / (orthographicSize * aspect) / 2 + 0.5f, local.y / orthographicSize / 2 + 0.5f, local.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>
    /// Each physics step a body that is not kinematic gets gravity, the force of its enabled ConstantForce2D
    /// (mass 1) and its drag, then moves by its velocity and turns by its angular velocity.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public static readonly Vector2 gravity = new Vector2(0, -9.81f);
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public bool isKinematic;
        float degrees;

        /// <summary>In degrees, not wrapped; it sets the transform's z rotation.</summary>
        public float rotation
        {
            get => degrees;
            set
            {
                degrees = value;
                transform.rotation = Quaternion.Euler(0, 0, value);
            }
        }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            Vector2 acceleration = gravity;
            ConstantForce2D force = GetComponent<ConstantForce2D>();
            if (force != null && force.enabled) acceleration += force.force;
            velocity = (velocity + acceleration * dt) * (1 / (1 + drag * dt));
            transform.position += (Vector3)velocity * dt;
            rotation += angularVelocity * dt;
        }
    }

    public class ConstantForce2D : Behaviour
    {
        public Vector2 force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class CapsuleCollider2D : Collider2D { }

    /// <summary>Made by the host when it delivers a contact.</summary>
    public class Collision2D
    {
        public GameObject gameObject;
        public Vector2 relativeVelocity;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float maxValue = 1;
        float current;
        /// <summary>Stays within 0 and maxValue.</summary>
        public float value { get => current; set => current = Mathf.Clamp(value, 0, maxValue); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
