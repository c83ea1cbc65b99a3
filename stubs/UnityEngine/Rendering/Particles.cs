// Stand-in for UnityEngine.ParticleSystem and its modules (Unity engine): play state and settings only, no particles drawn.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [System.NonSerialized] bool playing;
        [System.NonSerialized] float elapsed, alive; // time since Play; seconds the last emitted particles still live
        [System.NonSerialized] int emitted;
        float duration = 5f;
        bool loop = true, emissionEnabled = true;

        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public bool playOnAwake { get; set; } = true;
        /// <summary>
        /// This count is a rough estimate: at least 1 while playing with emission on, otherwise
        /// what Emit added, kept for startLifetime after the system stops; Unity counts the
        /// particles actually alive.
        /// </summary>
        public int particleCount => playing && emissionEnabled ? System.Math.Max(emitted, 1) : alive > 0 ? emitted : 0;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        ParticleSystem[] Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in Tree(withChildren)) { if (!p.playing) p.elapsed = 0; p.playing = true; } }
        public void Emit(int count) { emitted += count; alive = startLifetime; }
        void Died() { emitted = System.Math.Max(emitted, emissionEnabled ? 1 : 0); alive = startLifetime; }

        internal override void EngineOnEnable() { if (playOnAwake) Play(false); }
        internal override void EngineUpdate(float deltaTime)
        {
            if (playing && !loop && (elapsed += deltaTime) >= duration) { playing = false; Died(); }
            else if (!playing && alive > 0 && (alive -= deltaTime) <= 0) emitted = 0;
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // modules write through to their system, as in Unity
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value.constant; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value.constant; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
        }
    }
}
