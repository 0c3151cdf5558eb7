// Stand-in for the Unity engine: colliders, rigidbody, audio, legacy animation and particles.
// Plain value holders: no physics, no sound device, nothing animates or emits.
using System;

namespace UnityEngine;

public class Collider : Component
{
    public bool enabled { get; set; } = true;
}

public class BoxCollider : Collider
{
    public Vector3 size { get; set; } = Vector3.one;
}

// No simulation: impulses change the velocity, nothing moves.
public class Rigidbody : Component
{
    public Vector3 velocity { get; set; }
    public bool isKinematic { get; set; }
    public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
    public void AddForce(Vector3 force, ForceMode mode)
    {
        if (isKinematic) return;
        if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange) velocity += force;
    }
}

public class AudioClip : Object
{
    AudioClip() { }
    public int samples { get; private set; }
    public int channels { get; private set; }
    public int frequency { get; private set; }
    public float length => frequency > 0 ? samples / (float)frequency : 0f;
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
}

// Plays silently: isPlaying from Play until Stop, or until the clip's length has passed in game
// time when not looping.
public class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public bool loop { get; set; }
    public bool playOnAwake { get; set; } = true;
    [NonSerialized] bool playing;
    [NonSerialized] double startedAt;
    public bool isPlaying => playing && !(clip is null) && (loop || EngineHost.now < startedAt + clip.length);
    public void Play() { playing = true; startedAt = EngineHost.now; }
    public void Stop() { playing = false; }
}

// Plays nothing.
public class Animation : Behaviour
{
    public WrapMode wrapMode { get; set; }
    public bool isPlaying => false;
    public bool Play() => false;
    public bool Play(string animation) => false;
    public void Stop() { }
}

// Emits nothing: isPlaying from Play until Stop, or for duration seconds of game time unless loop.
public class ParticleSystem : Component
{
    public Color startColor { get; set; } = Color.white;
    public float duration { get; set; } = 1f;
    public bool loop { get; set; }
    [NonSerialized] bool playing;
    [NonSerialized] double startedAt;
    public bool isPlaying => playing && (loop || EngineHost.now < startedAt + duration);
    public void Play() { playing = true; startedAt = EngineHost.now; }
    public void Stop() { playing = false; }
}
