// Stand-in for the TeamUtility.IO input manager: the host holds axes and presses buttons, and the
// game reads them. There is one set of input, whichever player asks.
using System.Collections.Generic;
using UnityEngine;

namespace TeamUtility.IO
{
	public enum PlayerID { One, Two, Three, Four }

	public static class InputManager
	{
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		private static readonly Dictionary<string, int> pressedFrames = new Dictionary<string, int>();

		public static float GetAxis(string name, PlayerID playerID) => axes.TryGetValue(name, out float value) ? value : 0;

		public static bool GetButtonDown(string name, PlayerID playerID) => pressedFrames.TryGetValue(name, out int frame) && frame == Time.frameCount;

		/// <summary>For the host: holds the axis at this value until it is set again.</summary>
		public static void SetAxis(string name, float value) => axes[name] = value;

		/// <summary>For the host: the button reads as down for the whole of the next frame, and only then.</summary>
		public static void PressButton(string name) => pressedFrames[name] = Time.frameCount + 1;

		internal static void Clear()
		{
			axes.Clear();
			pressedFrames.Clear();
		}
	}
}
