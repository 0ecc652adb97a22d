/*
 * Stand-in for the Unity engine, written for this project: Vector3 and Quaternion as the scripts
 * use them. Quaternions hand their work on to System.Numerics; Euler angles are in degrees and
 * applied in Unity's order, Z first, then X, then Y.
 */
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);

        public void Normalize()
        {
            float m = magnitude;
            this = m > 1e-5f ? this / m : zero;
        }

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = System.Math.Clamp(t, 0f, 1f);
            return a + (b - a) * t;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        internal Num.Vector3 Num => new Num.Vector3(x, y, z);
        internal static Vector3 From(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Quaternion
    {
        Num.Quaternion q;

        Quaternion(Num.Quaternion q)
        {
            this.q = q;
        }

        public static Quaternion identity => new Quaternion(Num.Quaternion.Identity);

        const float Rad = (float)(System.Math.PI / 180);

        public static Quaternion Euler(float x, float y, float z) => new Quaternion(Num.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad));
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        /// <summary>
        /// A zero axis gives a quaternion of NaN values in this stub, because the zero vector is
        /// normalized before use, unlike Unity, which returns the identity rotation for an axis
        /// that short.
        /// </summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion(Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis.Num), angle * Rad));
        public static Quaternion Inverse(Quaternion a) => new Quaternion(Num.Quaternion.Inverse(a.q));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(Num.Quaternion.Slerp(a.q, b.q, System.Math.Clamp(t, 0f, 1f)));

        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.Num;
            if (f.LengthSquared() < 1e-10f)
                return identity;
            f = Num.Vector3.Normalize(f);
            var r = Num.Vector3.Cross(Num.Vector3.UnitY, f);
            r = r.LengthSquared() < 1e-10f ? Num.Vector3.UnitX : Num.Vector3.Normalize(r);
            var u = Num.Vector3.Cross(f, r);
            var m = new Num.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1);
            return new Quaternion(Num.Quaternion.Normalize(Num.Quaternion.CreateFromRotationMatrix(m)));
        }

        // In degrees, each in 0..360, such that Euler(eulerAngles) gives this rotation back.
        public Vector3 eulerAngles
        {
            get
            {
                float x = q.X, y = q.Y, z = q.Z, w = q.W;
                float sx = System.Math.Clamp(-2 * (y * z - w * x), -1f, 1f);
                var e = new Vector3((float)System.Math.Asin(sx),
                    (float)System.Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)),
                    (float)System.Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))) / Rad;
                return new Vector3((e.x + 360) % 360, (e.y + 360) % 360, (e.z + 360) % 360);
            }
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.From(Num.Vector3.Transform(v.Num, a.q));
    }
}
