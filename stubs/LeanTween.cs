// Stand-in for the LeanTween tweening library: a scale tween that the engine stand-in steps each
// frame.
using UnityEngine;

public static class LeanTween
{
	/// <summary>Tweens localScale from its value now to <paramref name="to"/> over <paramref name="time"/> seconds.</summary>
	public static void scale(GameObject gameObject, Vector3 to, float time)
	{
		Vector3 from = gameObject.transform.localScale;
		float elapsed = 0;
		Engine.tweens.Add(() =>
		{
			if(!gameObject)
				return false;
			elapsed += Time.deltaTime;
			gameObject.transform.localScale = Vector3.Lerp(from, to, elapsed / time);
			return elapsed < time;
		});
	}
}
