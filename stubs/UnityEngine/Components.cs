// Stand-in for the Unity engine: animations that hold their clips and states but move nothing,
// audio that prints what plays, text, and renderers with their materials.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float normalizedTime, speed = 1f;
        public float length => clip.length;
    }

    public class Animation : Behaviour
    {
        /// <summary>The default clip, which Play() plays.</summary>
        public AnimationClip clip;
        readonly List<AnimationState> states = new List<AnimationState>();
        string playing;

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName) => states.Add(new AnimationState { name = newName, clip = clip });

        public bool Play() => Play(clip.name);

        public bool Play(string animation)
        {
            playing = animation;
            return this[animation] != null;
        }

        /// <summary>True for the state last played.</summary>
        public bool IsPlaying(string name) => playing == name;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public void Play() => Console.WriteLine("audio: {0} plays {1} at volume {2}", gameObject.name, clip.name, volume);
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }
}
