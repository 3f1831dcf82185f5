/*
 * Concrete spring types supply the add, subtract and scale operations that Spring<T> declares, for
 * float and Vector3 values. Two Vector3 variants also override GetDelta to measure the gap between
 * the current and desired value in a different way.
 */
using UnityEngine;

namespace ReadySprings
{
	public class SpringFloat: Spring<float>
	{
		protected override float Add(float a, float b)
		{
			return a + b;
		}

		protected override float Sub(float a, float b)
		{
			return a - b;
		}

		protected override float Mul(float a, float b)
		{
			return a * b;
		}
	}

	public class SpringVec3 : Spring<Vector3>
	{
		protected override Vector3 Add(Vector3 a, Vector3 b)
		{
			return a + b;
		}
		protected override Vector3 Sub(Vector3 a, Vector3 b)
		{
			return a - b;
		}

		protected override Vector3 Mul(Vector3 a, float b)
		{
			return a * b;
		}
	}

	public class SpringAngVec3 : SpringVec3
	{
		public bool radianOutput = false;
		/// <summary>
		/// Mathf.DeltaAngle takes each axis the short way round the circle: current 350 and desired
		/// 10 gives 20, not -340.
		/// </summary>
		protected override Vector3 GetDelta(Vector3 desValue, Vector3 curValue)
		{
			Vector3 delta = new Vector3(
				Mathf.DeltaAngle(curValue.x, desValue.x),
				Mathf.DeltaAngle(curValue.y, desValue.y),
				Mathf.DeltaAngle(curValue.z, desValue.z)
			);

			if (radianOutput)
			{
				// Converts the degree gap to radians, so a gap of 20 becomes about 0.349.
				delta *= Mathf.Deg2Rad;
			}

			return delta;
		}
	}

	public class SpringDirVec3 : SpringVec3
	{
		protected override Vector3 GetDelta(Vector3 desValue, Vector3 curValue)
		{
			// The cross product points along the axis that turns current toward desired, and its
			// length grows with the sine of the angle between them; parallel vectors give zero.
			return Vector3.Cross(curValue, desValue);
		}
	}
}
