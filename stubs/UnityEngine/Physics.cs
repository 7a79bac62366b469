// Stand-in for the Unity engine (it cannot run here): bodies, colliders, sound, particles and settings, only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    // Mass 1. No collision detection: contacts and triggers come from the host through SendMessage.
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float drag, angularDrag = 0.05f;
        Vector3 force, torque;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 f) => force += f;
        public void AddRelativeForce(Vector3 f) => force += rotation * f;
        public void AddRelativeForce(float x, float y, float z) => AddRelativeForce(new Vector3(x, y, z));
        public void AddRelativeTorque(float x, float y, float z) => torque += rotation * new Vector3(x, y, z);

        public void AddForceAtPosition(Vector3 f, Vector3 at)
        {
            force += f;
            torque += Vector3.Cross(at - (position + rotation * centerOfMass), f);
        }

        public void AddExplosionForce(float explosionForce, Vector3 at, float radius)
        {
            Vector3 away = position - at;
            if (away.magnitude < radius)
                force += away.normalized * explosionForce * (1f - away.magnitude / radius);
        }

        public void MovePosition(Vector3 p) => position = p;
        public void MoveRotation(Quaternion q) => rotation = new Quaternion(N.Quaternion.Normalize(q.n));

        internal void Step(float dt)
        {
            velocity = (velocity + (force + Physics.gravity) * dt) * Mathf.Clamp01(1f - drag * dt);
            angularVelocity = (angularVelocity + torque * dt) * Mathf.Clamp01(1f - angularDrag * dt);
            position += velocity * dt;
            if (angularVelocity.magnitude > 0f)
                rotation = new Quaternion(N.Quaternion.CreateFromAxisAngle(angularVelocity.normalized.n, angularVelocity.magnitude * dt) * rotation.n);
            force = torque = Vector3.zero;
        }
    }

    public class Collider : Component { }

    public class WheelCollider : Collider
    {
        public float steerAngle;
        public bool isGrounded;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class AudioSource : Behaviour
    {
        public bool mute, loop, isPlaying;
        public float volume = 1f, pitch = 1f;
        /// <summary>
        /// isPlaying stays true here until code clears it; in Unity it goes false once a
        /// non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f, duration = 5f;
    }

    public class TrailRenderer : Component
    {
        public float time = 5f;
    }

    public class WaitForEndOfFrame { }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here; Unity keeps them in fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public static class LayerMask
    {
        // The index of the name in the layers list of the project's ProjectSettings/TagManager.asset; -1 where it lacks it.
        public static int NameToLayer(string layerName) =>
            File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"))
                .SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.TrimStart().StartsWith("-"))
                .Select(l => l.Trim().TrimStart('-').Trim()).ToList().IndexOf(layerName);
    }
}
