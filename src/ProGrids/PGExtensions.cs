/*
 * Small extension helpers: a linear search of a Transform array, the sum of a vector's components,
 * and a test for whether a point is in a camera's view.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ProGrids
{
	/// <summary>
	/// Random extension methods.
	/// </summary>
	public static class PGExtensions
	{
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t)
					return true;
			return false;
		}

		public static float Sum(this Vector3 v)
		{
			return v.x + v.y + v.z;
		}

		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			// Viewport x and y fall between 0 and 1 on screen and z is the depth in front of the
			// camera, so a point behind the camera fails the test.
			Vector3 res = cam.WorldToViewportPoint( point );
			return res.x >= 0f &&
					res.x <= 1f &&
					res.y >= 0f &&
					res.y <= 1f &&
					res.z >= 0f;
		}
	}
}
