// Stand-in for the Unity engine, not the engine itself: vectors, rotations, rectangles and random
// numbers, as the scripts in src/ use them.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        /// <summary>
        /// Any index other than 0 or 1 gives z here, whereas Unity's indexer throws for indices
        /// outside 0 to 2.
        /// </summary>
        internal float this[int i] => i == 0 ? x : i == 1 ? y : z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        // Eases current toward target over about smoothTime seconds of this frame's deltaTime, a
        // critically damped spring whose speed is carried in currentVelocity.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            // Unlike Unity, this stub does not raise smoothTime to a small minimum and does not
            // stop the result from passing the target.
            float omega = 2 / smoothTime;
            float k = omega * Time.deltaTime;
            float decay = 1 / (1 + k + 0.48f * k * k + 0.235f * k * k * k);
            Vector3 change = current - target;
            Vector3 temp = (currentVelocity + change * omega) * Time.deltaTime;
            currentVelocity = (currentVelocity - temp * omega) * decay;
            return target + (change + temp) * decay;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    // Holds Euler angles in degrees, turned in the engine's order: z, then x, then y.
    public struct Quaternion
    {
        internal Vector3 euler;

        public static Quaternion identity => new Quaternion();

        public static Quaternion LookRotation(Vector3 forward)
        {
            float length = forward.magnitude;
            if (length == 0) return identity;
            double pitch = Math.Asin(-forward.y / length), yaw = Math.Atan2(forward.x, forward.z);
            return new Quaternion { euler = new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0) };
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            double z = q.euler.z * Math.PI / 180, x = q.euler.x * Math.PI / 180, y = q.euler.y * Math.PI / 180;
            double x1 = v.x * Math.Cos(z) - v.y * Math.Sin(z), y1 = v.x * Math.Sin(z) + v.y * Math.Cos(z), z1 = v.z;
            double y2 = y1 * Math.Cos(x) - z1 * Math.Sin(x), z2 = y1 * Math.Sin(x) + z1 * Math.Cos(x);
            return new Vector3((float)(x1 * Math.Cos(y) + z2 * Math.Sin(y)), (float)y2, (float)(z2 * Math.Cos(y) - x1 * Math.Sin(y)));
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // max is left out; min when max <= min.
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }
}
