using System;

namespace cyberio
{
	// 3D vector used by reference: x along the pitch, y across, z up (metres).
	// Statics with a trailing bool: true = the result is a new vector, false = arg 1 is changed
	// in place and returned. Defaults: sub and flattenZ give a new vector, the others work in place.
	public class v3d
	{
		public float x;
		public float y;
		public float z;

		public v3d(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float vx
		{
			get { return x; }
			set { x = value; }
		}

		public float vy
		{
			get { return y; }
			set { y = value; }
		}

		public float vz
		{
			get { return z; }
			set { z = value; }
		}

		// 0 = x, 1 = y, 2 = z
		public float this[int i]
		{
			get
			{
				if (i == 0) return x;
				if (i == 1) return y;
				if (i == 2) return z;
				throw new IndexOutOfRangeException();
			}
			set
			{
				if (i == 0) x = value;
				else if (i == 1) y = value;
				else if (i == 2) z = value;
				else throw new IndexOutOfRangeException();
			}
		}

		public static v3d clone(v3d a)
		{
			return new v3d(a.x, a.y, a.z);
		}

		static v3d target(v3d a, bool newVec)
		{
			return newVec ? new v3d(a.x, a.y, a.z) : a;
		}

		// a + b
		public static v3d add(v3d a, v3d b, bool newVec = false)
		{
			v3d r = target(a, newVec);
			r.x += b.x;
			r.y += b.y;
			r.z += b.z;
			return r;
		}

		// a - b
		public static v3d sub(v3d a, v3d b, bool newVec = true)
		{
			v3d r = target(a, newVec);
			r.x -= b.x;
			r.y -= b.y;
			r.z -= b.z;
			return r;
		}

		// a * f
		public static v3d scale(v3d a, float f, bool newVec = false)
		{
			v3d r = target(a, newVec);
			r.x *= f;
			r.y *= f;
			r.z *= f;
			return r;
		}

		public static float dot(v3d a, v3d b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static float lengthSquared(v3d a)
		{
			return a.x * a.x + a.y * a.y + a.z * a.z;
		}

		public static float length(v3d a)
		{
			return (float)Math.Sqrt(lengthSquared(a));
		}

		public static float distSquared(v3d a, v3d b)
		{
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			float dz = a.z - b.z;
			return dx * dx + dy * dy + dz * dz;
		}

		public static float dist(v3d a, v3d b)
		{
			return (float)Math.Sqrt(distSquared(a, b));
		}

		// distance on the ground, heights ignored
		public static float xyDistanceTo(v3d a, v3d b)
		{
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		// unit vector; a zero vector stays zero
		public static v3d normalize(v3d a, bool newVec = false)
		{
			v3d r = target(a, newVec);
			float len = length(r);
			if (len > 0)
			{
				r.x /= len;
				r.y /= len;
				r.z /= len;
			}
			return r;
		}

		// same direction, length len (a negative len reverses it)
		public static v3d normScale(v3d a, float len, bool newVec = false)
		{
			return scale(normalize(a, newVec), len, false);
		}

		// ground part set to length len (a negative len reverses it), z kept
		public static v3d setLengthXY(v3d a, float len, bool newVec = false)
		{
			v3d r = target(a, newVec);
			float l = (float)Math.Sqrt(r.x * r.x + r.y * r.y);
			if (l > 0)
			{
				r.x *= len / l;
				r.y *= len / l;
			}
			return r;
		}

		// turned by angle (radians) about the z axis, anticlockwise seen from above
		public static v3d rotateXY(v3d a, float angle, bool newVec = false)
		{
			v3d r = target(a, newVec);
			float c = (float)Math.Cos(angle);
			float s = (float)Math.Sin(angle);
			float nx = r.x * c - r.y * s;
			float ny = r.x * s + r.y * c;
			r.x = nx;
			r.y = ny;
			return r;
		}

		// tilted by angle (radians) in the vertical plane of its ground direction: a positive
		// angle raises it; the length is kept
		public static v3d rotateXZ(v3d a, float angle, bool newVec = false)
		{
			v3d r = target(a, newVec);
			float h = (float)Math.Sqrt(r.x * r.x + r.y * r.y);
			float c = (float)Math.Cos(angle);
			float s = (float)Math.Sin(angle);
			float nh = h * c - r.z * s;
			float nz = h * s + r.z * c;
			if (h > 0)
			{
				r.x *= nh / h;
				r.y *= nh / h;
			}
			r.z = nz;
			return r;
		}

		// height set to 0
		public static v3d flattenZ(v3d a, bool newVec = true)
		{
			v3d r = target(a, newVec);
			r.z = 0;
			return r;
		}

		// world <-> team frame: x and y mirrored when goalDirection is -1 (its own inverse)
		public static v3d pitchPos(int goalDirection, v3d a, bool newVec = false)
		{
			v3d r = target(a, newVec);
			if (goalDirection < 0)
			{
				r.x = -r.x;
				r.y = -r.y;
			}
			return r;
		}

		// nearest point to vPoint on the line from vStart through vEnd, never behind vStart
		// (clampToEnd: nor beyond vEnd): vStartToIntercept = that point - vStart,
		// dPointToIntercept = its distance from vPoint, dStartToIntercept = from vStart
		public static cMinPath minPathToLine(v3d vPoint, v3d vStart, v3d vEnd, bool clampToEnd)
		{
			v3d line = sub(vEnd, vStart, true);
			float lenSq = lengthSquared(line);
			float t = 0;
			if (lenSq > 0)
			{
				t = dot(sub(vPoint, vStart, true), line) / lenSq;
			}
			if (t < 0)
			{
				t = 0;
			}
			if (clampToEnd && t > 1)
			{
				t = 1;
			}
			cMinPath res = new cMinPath();
			res.vStartToIntercept = scale(line, t, false);
			res.dStartToIntercept = length(res.vStartToIntercept);
			res.dPointToIntercept = dist(add(vStart, res.vStartToIntercept, true), vPoint);
			return res;
		}
	}
}
