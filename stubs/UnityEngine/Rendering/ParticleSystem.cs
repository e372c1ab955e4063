// Stand-in for UnityEngine (rendering, animation and particles): particle systems that play, run for their duration and stop; with their collision module on, points that fly and report the colliders they meet.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Particle systems whose module structs read and write the system's own fields. A static
    /// constructor hooks Tick into each pre-update. Tick advances each running system's time and
    /// loops or stops it, moves collision-module points by casting each step against colliders, and
    /// applies the stop action.
    /// </summary>
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12 }
    public enum ParticleSystemMeshShapeType { Vertex, Edge, Triangle }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 velocity { get; internal set; }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color, colorMin, colorMax;

            public MinMaxGradient(Color color) : this()
            {
                mode = ParticleSystemGradientMode.Color;
                this.color = color;
            }

            public MinMaxGradient(Color min, Color max) : this()
            {
                mode = ParticleSystemGradientMode.TwoColors;
                colorMin = min;
                colorMax = max;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant;

            public MinMaxCurve(float constant) : this() => this.constant = constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // Module views write through to their system, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) => this.ps = ps;

            public float duration { get => ps.m_duration; set => ps.m_duration = value; }
            public bool loop { get => ps.m_loop; set => ps.m_loop = value; }
            public bool playOnAwake { get => ps.m_playOnAwake; set => ps.m_playOnAwake = value; }
            public ParticleSystemStopAction stopAction { get => ps.m_stopAction; set => ps.m_stopAction = value; }
            public MinMaxGradient startColor { get => ps.m_startColor; set => ps.m_startColor = value; }
            public MinMaxCurve startRotation { get => ps.m_startRotation; set => ps.m_startRotation = value; }
            public MinMaxCurve startSpeed { get => ps.m_startSpeed; set => ps.m_startSpeed = value; }
            public MinMaxCurve startLifetime { get => ps.m_startLifetime; set => ps.m_startLifetime = value; }
            public MinMaxCurve gravityModifier { get => ps.m_gravityModifier; set => ps.m_gravityModifier = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) => this.ps = ps;

            public MinMaxCurve rateOverTime { get => ps.m_rateOverTime; set => ps.m_rateOverTime = value; }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem ps;
            internal CollisionModule(ParticleSystem ps) => this.ps = ps;

            public bool enabled { get => ps.m_collision; set => ps.m_collision = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) => this.ps = ps;

            public ParticleSystemShapeType shapeType { get => ps.m_shapeType; set => ps.m_shapeType = value; }
            public ParticleSystemMeshShapeType meshShapeType { get => ps.m_meshShapeType; set => ps.m_meshShapeType = value; }
            public Mesh mesh { get => ps.m_mesh; set => ps.m_mesh = value; }
            public float radius { get => ps.m_radius; set => ps.m_radius = value; }
        }

        [SerializeField] float m_duration = 1f;
        [SerializeField] bool m_loop;
        [SerializeField] bool m_playOnAwake = true;
        [SerializeField] ParticleSystemStopAction m_stopAction;
        [SerializeField] MinMaxGradient m_startColor = Color.white;
        [SerializeField] MinMaxCurve m_startRotation;
        [SerializeField] ParticleSystemShapeType m_shapeType = ParticleSystemShapeType.Cone;
        [SerializeField] ParticleSystemMeshShapeType m_meshShapeType;
        [SerializeField] Mesh m_mesh;
        [SerializeField] float m_radius = 1f;
        [SerializeField] MinMaxCurve m_startSpeed = 5f;
        [SerializeField] MinMaxCurve m_startLifetime = 5f;
        [SerializeField] MinMaxCurve m_gravityModifier;
        [SerializeField] MinMaxCurve m_rateOverTime = 10f;
        [SerializeField] bool m_collision;

        enum State { Stopped, Playing, Stopping }
        [NonSerialized] State state;
        [NonSerialized] float time;
        static readonly List<ParticleSystem> running = new List<ParticleSystem>();

        // With the collision module on, the particles are points: emitted at the system, rateOverTime a second
        // while it plays, along its up axis at startSpeed, pulled by gravity times gravityModifier, gone after
        // startLifetime or at the first solid collider they meet, which OnParticleCollision reports to the
        // system's object (GetCollisionEvents then gives the intersections and velocities of that frame).
        [NonSerialized] readonly List<(Vector2 pos, Vector2 vel, float age)> particles = new List<(Vector2, Vector2, float)>();
        [NonSerialized] readonly List<(GameObject go, ParticleCollisionEvent e)> collisions = new List<(GameObject, ParticleCollisionEvent)>();
        [NonSerialized] float toEmit;
        static readonly RaycastHit2D[] found = new RaycastHit2D[8];

        static ParticleSystem()
        {
            Engine.OnPreUpdate += Tick;
            Engine.OnReset += running.Clear;
        }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public CollisionModule collision => new CollisionModule(this);
        public bool isPlaying => state == State.Playing;

        // A system on an inactive object (or a prefab) does not play; it starts when enabled if playOnAwake.
        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
                if (ps.state != State.Playing && Lifecycle.IsLive(ps.gameObject)) ps.Begin();
        }

        // The system ends on the next frame; its stopAction is read then.
        public void Stop(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
                if (ps.state == State.Playing) ps.state = State.Stopping;
        }

        // Only a colliding system's points are simulated; they are removed.
        public void Clear(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) ps.particles.Clear();
        }

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            foreach (var c in collisions)
                if (c.go == go) collisionEvents.Add(c.e);
            return collisionEvents.Count;
        }

        void Simulate()
        {
            collisions.Clear();
            var dt = Time.deltaTime;
            if (state == State.Playing)
                for (toEmit += m_rateOverTime.constant * dt; toEmit >= 1; toEmit--)
                    particles.Add((transform.position, (Vector2)transform.up * m_startSpeed.constant, 0f));
            for (var i = particles.Count - 1; i >= 0; i--)
            {
                var (pos, vel, age) = particles[i];
                vel += Physics2D.gravity * m_gravityModifier.constant * dt;
                var step = vel * dt;
                var hit = default(RaycastHit2D);
                var n = Physics2D.CircleCastNonAlloc(pos, 0, step, found, step.magnitude);
                for (var k = 0; k < n && !hit; k++)
                    if (!found[k].collider.isTrigger) hit = found[k];
                if (hit)
                    collisions.Add((hit.collider.gameObject, new ParticleCollisionEvent { intersection = hit.point, velocity = vel }));
                // A particle ends at its first solid hit, unlike Unity's collision module, whose
                // defaults make particles bounce.
                if (hit || age + dt >= m_startLifetime.constant)
                    particles.RemoveAt(i);
                else
                    particles[i] = (pos + step, vel, age + dt);
            }
            foreach (var go in new HashSet<GameObject>(collisions.ConvertAll(c => c.go)))
                Messages.SendMessage(gameObject, "OnParticleCollision", go, false, false);
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        void Begin()
        {
            state = State.Playing;
            time = 0;
            if (!running.Contains(this)) running.Add(this);
        }

        // Sent by the core's Lifecycle.Sync to any component: restart on enable if playOnAwake, stop silently on disable.
        void OnEnable()
        {
            if (m_playOnAwake) Begin();
        }

        void OnDisable() => state = State.Stopped;

        static void Tick()
        {
            foreach (var ps in running.ToArray())
            {
                if (ps == null || !Lifecycle.IsLive(ps.gameObject))
                {
                    if ((object)ps != null) ps.state = State.Stopped;
                    running.Remove(ps);
                    continue;
                }
                if (ps.m_collision) ps.Simulate();
                if (ps.state == State.Playing)
                {
                    ps.time += Time.deltaTime;
                    if (ps.time < ps.m_duration) continue;
                    if (ps.m_loop)
                    {
                        ps.time %= ps.m_duration > 0 ? ps.m_duration : 1;
                        continue;
                    }
                }
                // A stopped system stays until the last of its particles is gone.
                if (ps.particles.Count == 0) running.Remove(ps);
                if (ps.state == State.Stopped) continue;
                ps.state = State.Stopped;
                // The stop action runs as soon as emission ends, even with particles still alive,
                // unlike Unity, which waits until the last particle has died.
                switch (ps.m_stopAction)
                {
                    case ParticleSystemStopAction.Disable: ps.gameObject.SetActive(false); break;
                    case ParticleSystemStopAction.Destroy: Destroy(ps.gameObject); break;
                    case ParticleSystemStopAction.Callback: Messages.SendMessage(ps.gameObject, "OnParticleSystemStopped", null, false, false); break;
                }
            }
        }
    }
}
