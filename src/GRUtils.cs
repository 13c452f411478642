/*
 * Standalone math helpers for Unity types: counting set bits, getting a rotation from a matrix,
 * interpolating quaternions and matrices component by component, projecting a point through a 4x4
 * matrix, mapping between bounds or rect space and 0..1 coordinates, integer gcd and square root,
 * and transforming rays. The methods are static and share no state, so each result depends only on
 * its arguments.
 */
using UnityEngine;

public class GRUtils {
    /// <summary>
    /// Counts bits in parallel. First each 2-bit pair holds its own count, then each nibble does,
    /// then each byte. Multiplying by 0x01010101 sums the four bytes into the top byte, and the
    /// shift by 24 returns that sum. For 11 (binary 1011) the result is 3.
    /// </summary>
    public static uint NumberOfSetBits(uint i)
    {
        i = i - ((i >> 1) & 0x55555555);
        i = (i & 0x33333333) + ((i >> 2) & 0x33333333);
        return (((i + (i >> 4)) & 0x0F0F0F0F) * 0x01010101) >> 24;
    }

	/// <summary>
	/// Each component's magnitude comes from the diagonal, clamped at zero so rounding cannot take
	/// a negative square root. The w component stays non-negative, and x, y and z take their signs
	/// from the off-diagonal differences. Mathf.Sign returns 1 for zero, so a zero difference keeps
	/// the positive root.
	/// </summary>
	public static Quaternion QuaternionFromMatrix(Matrix4x4 m) {
		Quaternion q = new Quaternion();
		q.w = Mathf.Sqrt(Mathf.Max(0, 1 + m[0,0] + m[1, 1] + m[2, 2])) / 2; 
		q.x = Mathf.Sqrt(Mathf.Max(0, 1 + m[0,0] - m[1, 1] - m[2, 2])) / 2; 
		q.y = Mathf.Sqrt(Mathf.Max(0, 1 - m[0,0] + m[1, 1] - m[2, 2])) / 2; 
		q.z = Mathf.Sqrt(Mathf.Max(0, 1 - m[0,0] - m[1, 1] + m[2, 2])) / 2; 
		q.x *= Mathf.Sign(q.x * (m[2,1] - m[1,2]));
		q.y *= Mathf.Sign(q.y * (m[0,2] - m[2,0]));
		q.z *= Mathf.Sign(q.z * (m[1,0] - m[0,1]));
		return q;
	}

	/// <summary>
	/// This is plain per-component interpolation and the result is not normalized, so between two
	/// unit rotations it is generally not a unit quaternion.
	/// </summary>
	public static Quaternion QuaternionLerp(Quaternion start, Quaternion end, float t) {
		Quaternion q;
		q.x = (end.x - start.x) * t + start.x;
		q.y = (end.y - start.y) * t + start.y;
		q.z = (end.z - start.z) * t + start.z;
		q.w = (end.w - start.w) * t + start.w;
		return q;
	}

	public static Matrix4x4 MatrixLerp(Matrix4x4 start, Matrix4x4 end, float t) {
		Matrix4x4 m;
		m.m00 = (end.m00 - start.m00) * t + start.m00;
		m.m01 = (end.m01 - start.m01) * t + start.m01;
		m.m02 = (end.m02 - start.m02) * t + start.m02;
		m.m03 = (end.m03 - start.m03) * t + start.m03;
		m.m10 = (end.m10 - start.m10) * t + start.m10;
		m.m11 = (end.m11 - start.m11) * t + start.m11;
		m.m12 = (end.m12 - start.m12) * t + start.m12;
		m.m13 = (end.m13 - start.m13) * t + start.m13;
		m.m20 = (end.m20 - start.m20) * t + start.m20;
		m.m21 = (end.m21 - start.m21) * t + start.m21;
		m.m22 = (end.m22 - start.m22) * t + start.m22;
		m.m23 = (end.m23 - start.m23) * t + start.m23;
		m.m30 = (end.m30 - start.m30) * t + start.m30;
		m.m31 = (end.m31 - start.m31) * t + start.m31;
		m.m32 = (end.m32 - start.m32) * t + start.m32;
		m.m33 = (end.m33 - start.m33) * t + start.m33;
		return m;
	}

    public static Vector4 MatrixMultiply(Matrix4x4 m, Vector4 v)
    {
        Vector4 v2;
        v2.x = m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w;
        v2.y = m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w;
        v2.z = m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w;
        v2.w = m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w;
        return v2;
    }

	/// <summary>
	/// Treats p as a point with w = 1 and divides by the resulting w, so a w of zero gives infinite
	/// or NaN components.
	/// </summary>
	public static Vector3 WorldToViewportPoint(Matrix4x4 m, Vector3 p) {
		Vector4 vp = MatrixMultiply(m, new Vector4(p.x, p.y, p.z, 1));
        Debug.Log(vp);
        return new Vector3(vp.x / vp.w, vp.y / vp.w, vp.z / vp.w);
	}

	/// <summary>
	/// Maps the bounds min to 0 and max to 1 on each axis, so with min (0,0,0) and size (2,4,8),
	/// pos (1,1,1) gives (0.5, 0.25, 0.125); an axis of zero size divides by zero.
	/// </summary>
	public static Vector3 NormalizedBoundsCoordinates(Vector3 pos, Bounds b) {
		return new Vector3((pos.x - b.min.x) / b.size.x, (pos.y - b.min.y) / b.size.y, (pos.z - b.min.z) / b.size.z);
	}

	/// <summary>
	/// Inverse of NormalizedBoundsCoordinates: it scales by size and then adds min.
	/// </summary>
	public static Vector3 TransformNormalizedBoundsCoordinates(Vector3 pos, Bounds b) {
		Vector3 s = b.size;
		return new Vector3(s.x * pos.x + b.min.x, b.size.y * pos.y + b.min.y, b.size.z * pos.z + b.min.z);
	}

	public static Vector2 TransformNormalizedRectCoordinates(Vector2 pos, Rect r) {
		Vector2 s = r.size;
		return new Vector2(s.x * pos.x + r.min.x, r.size.y * pos.y + r.min.y);
	}
	
	/// <summary>
	/// Subtractive Euclid: the larger value is reduced by the smaller until the two match. If
	/// exactly one input is zero, neither value ever changes, so the loop runs to the count limit,
	/// logs, and returns num0.
	/// </summary>
	public static int GreatestCommonDenominator(int num0, int num1) {
		int n0 = num0; int n1 = num1;
		int limit = (1 << 30) - 1;
		int count = 0;
		
		while (n0 != n1 && count < limit) {
			if (n0 > n1)
				n0 -= n1;
			else
				n1 -= n0;
			
			count++;
			if (count == limit) {
				Debug.Log ("Couldn't resolve gcd");
			}
		}
		
		return n0;
	}

	/// <summary>
	/// Builds the result one bit at a time from bit 31 down, keeping a bit only while the square
	/// stays at most n. For n = 10, all higher bits are dropped, 2 is kept (4 ≤ 10), then 3 is kept
	/// (9 ≤ 10), so it returns 3.
	/// </summary>
	public static long SqrtLong(long n) // = Floor(Sqrt(n))
	{
		ulong bit = 1ul << 31, b = bit, q = (ulong)n;
		while (true) {
			if (b * b > q) b ^= bit;
			if ((bit >>= 1) == 0) return (long)b;
			b |= bit;
		}
	}

	/// <summary>
	/// MultiplyPoint applies the matrix's translation to the origin, while MultiplyVector ignores
	/// translation for the direction.
	/// </summary>
	public static Ray TransformRay(Ray ray, Matrix4x4 matrix) {
		ray.origin = matrix.MultiplyPoint(ray.origin);
		ray.direction = matrix.MultiplyVector(ray.direction);
		return ray;
	}
}
