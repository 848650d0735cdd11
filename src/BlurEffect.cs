/*
 * Camera image effect that blurs the screen (EyesOpenCloseEffect, Cutscene). It sits on the main
 * camera; with no renderer here it only holds its settings and whether it is enabled.
 */
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
	///<summary>Blur iterations: larger is blurrier but slower.</summary>
	public int iterations = 3;
	///<summary>Blur spread for each iteration: larger is blurrier.</summary>
	public float blurSpread = 0.6f;

	private static BlurEffect _inst;
	public static BlurEffect Instance
	{
		get
		{
			if (!_inst)
			{
				if (Camera.main == null) return null;
				_inst = Camera.main.GetComponent<BlurEffect>();
				if (!_inst)
				{
					_inst = Camera.main.gameObject.AddComponent<BlurEffect>();
					// One added on demand doesn't blur until asked
					_inst.enabled = false;
				}
			}
			return _inst;
		}
	}
}
