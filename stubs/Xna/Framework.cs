// Plain stand-in for Microsoft.Xna.Framework (XNA Framework 3.1): math, Curve, Game and GraphicsDeviceManager.
// The math hands its work to System.Numerics, which shares XNA's layout and conventions; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The vector, quaternion and matrix types reinterpret themselves as their System.Numerics
    /// twins, make the call and reinterpret the result back. Curve keeps its keys sorted and
    /// evaluates between them by Hermite or step, looping outside the key range. Game.Tick runs
    /// Initialize on its first call, then advances time by one fixed step and calls Update and
    /// Draw. Run repeats Tick and sleeps to hold the step rate.
    /// </summary>
    public enum PlayerIndex { One, Two, Three, Four }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver4 = (float)(Math.PI / 4.0);

        public static float ToRadians(float degrees) { return degrees * (Pi / 180f); }
        public static float ToDegrees(float radians) { return radians * (180f / Pi); }
        public static float Clamp(float value, float min, float max) { return value > max ? max : (value < min ? min : value); }
        public static float Max(float value1, float value2) { return Math.Max(value1, value2); }

        public static float SmoothStep(float value1, float value2, float amount)
        {
            float t = Clamp(amount, 0f, 1f);
            return value1 + (value2 - value1) * (t * t * (3f - 2f * t));
        }

        public static float CatmullRom(float value1, float value2, float value3, float value4, float amount)
        {
            float t2 = amount * amount, t3 = t2 * amount;
            return 0.5f * (2f * value2 + (value3 - value1) * amount
                + (2f * value1 - 5f * value2 + 4f * value3 - value4) * t2
                + (3f * value2 - value1 - 3f * value3 + value4) * t3);
        }

        public static float Hermite(float value1, float tangent1, float value2, float tangent2, float amount)
        {
            float t2 = amount * amount, t3 = t2 * amount;
            return (2f * t3 - 3f * t2 + 1f) * value1 + (t3 - 2f * t2 + amount) * tangent1
                + (-2f * t3 + 3f * t2) * value2 + (t3 - t2) * tangent2;
        }
    }

    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 One { get { return new Vector2(1f, 1f); } }

        internal static N.Vector2 To(Vector2 v) { return Unsafe.As<Vector2, N.Vector2>(ref v); }
        internal static Vector2 From(N.Vector2 v) { return Unsafe.As<N.Vector2, Vector2>(ref v); }

        public static Vector2 Transform(Vector2 position, Matrix matrix) { return From(N.Vector2.Transform(To(position), Matrix.To(matrix))); }
        public static Vector2 Lerp(Vector2 value1, Vector2 value2, float amount) { return From(N.Vector2.Lerp(To(value1), To(value2), amount)); }

        public static Vector2 SmoothStep(Vector2 value1, Vector2 value2, float amount)
        {
            return new Vector2(MathHelper.SmoothStep(value1.X, value2.X, amount), MathHelper.SmoothStep(value1.Y, value2.Y, amount));
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 Zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 UnitX { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 UnitY { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 UnitZ { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 Up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 Right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 Forward { get { return new Vector3(0f, 0f, -1f); } }

        internal static N.Vector3 To(Vector3 v) { return Unsafe.As<Vector3, N.Vector3>(ref v); }
        internal static Vector3 From(N.Vector3 v) { return Unsafe.As<N.Vector3, Vector3>(ref v); }

        public void Normalize() { this = Normalize(this); }

        public static Vector3 Normalize(Vector3 value) { return From(N.Vector3.Normalize(To(value))); }
        public static void Normalize(ref Vector3 value, out Vector3 result) { result = Normalize(value); }
        public static float Distance(Vector3 value1, Vector3 value2) { return N.Vector3.Distance(To(value1), To(value2)); }
        public static float Dot(Vector3 vector1, Vector3 vector2) { return N.Vector3.Dot(To(vector1), To(vector2)); }
        public static Vector3 Cross(Vector3 vector1, Vector3 vector2) { return From(N.Vector3.Cross(To(vector1), To(vector2))); }
        public static Vector3 Transform(Vector3 position, Matrix matrix) { return From(N.Vector3.Transform(To(position), Matrix.To(matrix))); }
        public static Vector3 Transform(Vector3 value, Quaternion rotation) { return From(N.Vector3.Transform(To(value), Quaternion.To(rotation))); }

        public static Vector3 SmoothStep(Vector3 value1, Vector3 value2, float amount)
        {
            return new Vector3(MathHelper.SmoothStep(value1.X, value2.X, amount), MathHelper.SmoothStep(value1.Y, value2.Y, amount),
                MathHelper.SmoothStep(value1.Z, value2.Z, amount));
        }

        public static Vector3 CatmullRom(Vector3 value1, Vector3 value2, Vector3 value3, Vector3 value4, float amount)
        {
            return new Vector3(MathHelper.CatmullRom(value1.X, value2.X, value3.X, value4.X, amount),
                MathHelper.CatmullRom(value1.Y, value2.Y, value3.Y, value4.Y, amount),
                MathHelper.CatmullRom(value1.Z, value2.Z, value3.Z, value4.Z, amount));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
        public static Vector3 operator /(Vector3 a, float s) { return new Vector3(a.X / s, a.Y / s, a.Z / s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Vector3 && this == (Vector3)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode(); }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Vector4(Vector3 value, float w) { X = value.X; Y = value.Y; Z = value.Z; W = w; }

        public static Vector4 One { get { return new Vector4(1f, 1f, 1f, 1f); } }
    }

    public struct Quaternion
    {
        public float X, Y, Z, W;

        public static Quaternion Identity { get { return From(N.Quaternion.Identity); } }

        internal static N.Quaternion To(Quaternion q) { return Unsafe.As<Quaternion, N.Quaternion>(ref q); }
        internal static Quaternion From(N.Quaternion q) { return Unsafe.As<N.Quaternion, Quaternion>(ref q); }

        public static Quaternion Normalize(Quaternion quaternion) { return From(N.Quaternion.Normalize(To(quaternion))); }
        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle) { return From(N.Quaternion.CreateFromAxisAngle(Vector3.To(axis), angle)); }
        public static Quaternion CreateFromRotationMatrix(Matrix matrix) { return From(N.Quaternion.CreateFromRotationMatrix(Matrix.To(matrix))); }
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return From(N.Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll)); }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return From(To(a) * To(b)); }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14; M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34; M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        public static Matrix Identity { get { return From(N.Matrix4x4.Identity); } }
        public Vector3 Up { get { return new Vector3(M21, M22, M23); } }

        internal static N.Matrix4x4 To(Matrix m) { return Unsafe.As<Matrix, N.Matrix4x4>(ref m); }
        internal static Matrix From(N.Matrix4x4 m) { return Unsafe.As<N.Matrix4x4, Matrix>(ref m); }

        public static Matrix CreateTranslation(Vector3 position) { return From(N.Matrix4x4.CreateTranslation(Vector3.To(position))); }
        public static Matrix CreateTranslation(float xPosition, float yPosition, float zPosition) { return From(N.Matrix4x4.CreateTranslation(xPosition, yPosition, zPosition)); }
        public static Matrix CreateScale(float scale) { return From(N.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateScale(Vector3 scales) { return From(N.Matrix4x4.CreateScale(Vector3.To(scales))); }
        public static Matrix CreateScale(float xScale, float yScale, float zScale) { return From(N.Matrix4x4.CreateScale(xScale, yScale, zScale)); }
        public static Matrix CreateRotationX(float radians) { return From(N.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle) { return From(N.Matrix4x4.CreateFromAxisAngle(Vector3.To(axis), angle)); }
        public static Matrix CreateFromQuaternion(Quaternion quaternion) { return From(N.Matrix4x4.CreateFromQuaternion(Quaternion.To(quaternion))); }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return From(N.Matrix4x4.CreateLookAt(Vector3.To(cameraPosition), Vector3.To(cameraTarget), Vector3.To(cameraUpVector)));
        }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return From(N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix CreateBillboard(Vector3 objectPosition, Vector3 cameraPosition, Vector3 cameraUpVector, Vector3? cameraForwardVector)
        {
            // With no forward vector XNA falls back to Forward; System.Numerics negates the one it is given.
            Vector3 forward = cameraForwardVector.HasValue ? cameraForwardVector.Value : new Vector3(0f, 0f, 1f);
            return From(N.Matrix4x4.CreateBillboard(Vector3.To(objectPosition), Vector3.To(cameraPosition), Vector3.To(cameraUpVector), Vector3.To(forward)));
        }

        public static Matrix Invert(Matrix matrix)
        {
            N.Matrix4x4 result;
            N.Matrix4x4.Invert(To(matrix), out result);
            return From(result);
        }

        public static Matrix operator *(Matrix a, Matrix b) { return From(To(a) * To(b)); }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }

        public bool Contains(int x, int y) { return X <= x && x < X + Width && Y <= y && y < Y + Height; }
    }

    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        public bool Intersects(BoundingSphere sphere)
        {
            float r = Radius + sphere.Radius;
            return Vector3.To(Center - sphere.Center).LengthSquared() <= r * r;
        }

        public BoundingSphere Transform(Matrix matrix)
        {
            // The radius grows with the largest scale along any axis.
            float scaleSq = Math.Max(matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12 + matrix.M13 * matrix.M13,
                Math.Max(matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22 + matrix.M23 * matrix.M23,
                         matrix.M31 * matrix.M31 + matrix.M32 * matrix.M32 + matrix.M33 * matrix.M33));
            return new BoundingSphere(Vector3.Transform(Center, matrix), Radius * (float)Math.Sqrt(scaleSq));
        }
    }

    public struct Ray
    {
        public Vector3 Position, Direction;

        public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }

        public void Intersects(ref BoundingSphere sphere, out float? result)
        {
            // Distance along the ray to the sphere, 0 when the ray starts inside it, null on a miss.
            Vector3 toCenter = sphere.Center - Position;
            float distSq = Vector3.To(toCenter).LengthSquared(), radiusSq = sphere.Radius * sphere.Radius;
            if (distSq <= radiusSq)
            {
                result = 0f;
                return;
            }
            float along = Vector3.Dot(Direction, toCenter);
            float offSq = distSq - along * along;
            if (along < 0f || offSq > radiusSq)
            {
                result = null;
                return;
            }
            result = along - (float)Math.Sqrt(radiusSq - offSq);
        }
    }

    public enum CurveLoopType { Constant, Cycle, CycleOffset, Oscillate, Linear }

    public enum CurveContinuity { Smooth, Step }

    public class CurveKey
    {
        private float position;

        public CurveKey(float position, float value, float tangentIn, float tangentOut, CurveContinuity continuity)
        {
            this.position = position;
            Value = value;
            TangentIn = tangentIn;
            TangentOut = tangentOut;
            Continuity = continuity;
        }

        public float Position { get { return position; } }
        public float Value { get; set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }
        public CurveContinuity Continuity { get; set; }
    }

    public class CurveKeyCollection
    {
        private List<CurveKey> keys = new List<CurveKey>();

        public int Count { get { return keys.Count; } }
        public CurveKey this[int index] { get { return keys[index]; } }

        // Keys stay sorted by position; a key joins after any with the same position.
        public void Add(CurveKey item)
        {
            int i = keys.Count;
            while (i > 0 && keys[i - 1].Position > item.Position)
                i--;
            keys.Insert(i, item);
        }
    }

    public class Curve
    {
        private CurveKeyCollection keys = new CurveKeyCollection();

        public CurveKeyCollection Keys { get { return keys; } }
        public CurveLoopType PreLoop { get; set; }
        public CurveLoopType PostLoop { get; set; }

        public float Evaluate(float position)
        {
            if (keys.Count == 0)
                return 0f;
            CurveKey first = keys[0], last = keys[keys.Count - 1];
            if (keys.Count == 1)
                return first.Value;

            bool before = position < first.Position;
            if (!before && position <= last.Position)
                return Segment(position);

            CurveLoopType loop = before ? PreLoop : PostLoop;
            float span = last.Position - first.Position;
            float cycle = (float)Math.Floor((position - first.Position) / span);
            float local = position - cycle * span;
            switch (loop)
            {
                case CurveLoopType.Constant:
                    return before ? first.Value : last.Value;
                case CurveLoopType.Linear:
                    return before ? first.Value - first.TangentIn * (first.Position - position)
                        : last.Value + last.TangentOut * (position - last.Position);
                case CurveLoopType.Cycle:
                    return Segment(local);
                case CurveLoopType.CycleOffset:
                    return Segment(local) + cycle * (last.Value - first.Value);
                default:
                    // Oscillate: every other cycle runs backwards.
                    if (Math.Abs(cycle) % 2f == 1f)
                        local = last.Position - (local - first.Position);
                    return Segment(local);
            }
        }

        // Value inside [first, last]: Hermite between the two keys around position, or a step.
        private float Segment(float position)
        {
            int i = 1;
            while (i < keys.Count - 1 && keys[i].Position < position)
                i++;
            CurveKey prev = keys[i - 1], next = keys[i];
            float length = next.Position - prev.Position;
            float t = length == 0f ? 1f : (position - prev.Position) / length;
            if (prev.Continuity == CurveContinuity.Step)
                return t >= 1f ? next.Value : prev.Value;
            return MathHelper.Hermite(prev.Value, prev.TangentOut, next.Value, next.TangentIn, t);
        }
    }

    public class GameTime
    {
        private TimeSpan elapsedGameTime, totalGameTime, totalRealTime;

        public TimeSpan ElapsedGameTime { get { return elapsedGameTime; } }
        public TimeSpan TotalGameTime { get { return totalGameTime; } }
        public TimeSpan TotalRealTime { get { return totalRealTime; } }

        internal void Advance(TimeSpan step)
        {
            elapsedGameTime = step;
            totalGameTime += step;
            // Real time advances by the fixed step too, so TotalRealTime always equals
            // TotalGameTime here, while XNA reads the wall clock for it.
            totalRealTime += step;
        }
    }

    public class GameServiceContainer : IServiceProvider
    {
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider) { services.Add(type, provider); }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }
    }

    public class Game : IDisposable
    {
        // XNA's fixed step: 1/60 s in ticks.
        private static readonly TimeSpan step = TimeSpan.FromTicks(166667);

        private GameServiceContainer services = new GameServiceContainer();
        private ContentManager content;
        private GameTime gameTime = new GameTime();
        private bool initialized, exiting;
        internal GraphicsDeviceManager graphicsDeviceManager;

        public Game()
        {
            content = new ContentManager(services);
        }

        public GameServiceContainer Services { get { return services; } }
        public ContentManager Content { get { return content; } }
        /// <summary>
        /// Always true here; in XNA it turns false while the game window does not have focus.
        /// </summary>
        public bool IsActive { get { return true; } }
        public bool IsMouseVisible { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        public void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            while (!exiting)
            {
                Tick();
                frames++;
                // A late loop goes straight to the next Tick without sleeping, and every Tick both
                // updates and draws; XNA's fixed-step loop instead runs extra updates between
                // draws to catch up.
                TimeSpan ahead = TimeSpan.FromTicks(step.Ticks * frames) - clock.Elapsed;
                if (ahead > TimeSpan.Zero)
                    Thread.Sleep(ahead);
            }
        }

        public void Tick()
        {
            if (!initialized)
            {
                initialized = true;
                // The device takes the preferred settings before Initialize, as XNA creates it then.
                if (graphicsDeviceManager != null)
                    graphicsDeviceManager.ApplyChanges();
                Initialize();
            }
            gameTime.Advance(step);
            Update(gameTime);
            Draw(gameTime);
        }

        public void Exit() { exiting = true; }

        public void Dispose()
        {
            if (initialized)
                UnloadContent();
            initialized = false;
        }

        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        /// <summary>
        /// The device exists as soon as the manager is built, so Game.GraphicsDevice is usable in
        /// the game's constructor; in XNA it stays null until Run creates the device.
        /// </summary>
        private GraphicsDevice device = new GraphicsDevice();

        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.graphicsDeviceManager = this;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
            ApplyChanges();
        }

        public GraphicsDevice GraphicsDevice { get { return device; } }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }

        public void ApplyChanges()
        {
            device.PresentationParameters.BackBufferWidth = PreferredBackBufferWidth;
            device.PresentationParameters.BackBufferHeight = PreferredBackBufferHeight;
            device.PresentationParameters.IsFullScreen = IsFullScreen;
            Viewport viewport = new Viewport();
            viewport.X = 0;
            viewport.Y = 0;
            viewport.Width = PreferredBackBufferWidth;
            viewport.Height = PreferredBackBufferHeight;
            device.Viewport = viewport;
        }
    }
}
