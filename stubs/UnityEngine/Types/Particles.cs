// Stand-in for Unity's ParticleSystem and its modules: play state and simulated time, no particles (engine stand-in; see README).
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    // Playing lasts while emitting (looping), then until startLifetime (Unity's default, 5 s) after emission ends.
    public partial class ParticleSystem : Component
    {
        bool playing, paused, emitting;
        float emitEnd;
        bool playOnAwake = true;
        float startSize = 1f, startLifetime = 5f, rateOverTimeMultiplier = 10f;
        Sprite shapeSprite;
        Texture2D shapeTexture;
        Vector3 shapeScale = Vector3.one;

        public float time { get; set; }
        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return playing && paused; } }
        public bool isEmitting { get { return playing && emitting; } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        void Awake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        void Update()
        {
            if (playing && !paused)
            {
                Advance(Time.deltaTime);
            }
        }

        void Advance(float dt)
        {
            time += dt;
            // Emission never ends on its own here, as there is no duration or loop setting; in
            // Unity a non-looping system stops emitting once its duration has passed.
            if (!emitting && time >= emitEnd + startLifetime)
            {
                playing = false;
            }
        }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.playing)
                {
                    ps.time = 0f;
                }
                ps.playing = ps.emitting = true;
                ps.paused = false;
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.emitting)
                {
                    ps.emitting = false;
                    ps.emitEnd = ps.time;
                }
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    ps.playing = ps.paused = false;
                }
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.paused = ps.playing;
            }
        }

        // Advances by t (from 0, emitting, when restart) and leaves the system paused, as Unity does.
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (restart)
                {
                    ps.time = 0f;
                    ps.playing = ps.emitting = true;
                }
                if (ps.playing)
                {
                    ps.paused = true;
                    // The fixedTimeStep argument is ignored and t is taken in one step, where
                    // Unity steps in intervals of Time.fixedDeltaTime when it is true.
                    ps.Advance(t);
                }
            }
        }

        public partial struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
            public float startSize { get { return ps.startSize; } set { ps.startSize = value; } }
        }

        public partial struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public float rateOverTimeMultiplier { get { return ps.rateOverTimeMultiplier; } set { ps.rateOverTimeMultiplier = value; } }
        }

        public partial struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

            public Sprite sprite { get { return ps.shapeSprite; } set { ps.shapeSprite = value; } }
            public Texture2D texture { get { return ps.shapeTexture; } set { ps.shapeTexture = value; } }
            public Vector3 scale { get { return ps.shapeScale; } set { ps.shapeScale = value; } }
        }
    }
}
