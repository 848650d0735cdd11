/*
 * Stores one animation's frame textures, its playback speed in frames per second, and its screen
 * placement and scale.
 */
using UnityEngine;

public class FramedAnimation : MonoBehaviour
{
	public Texture2D[] frames;
	public float fps=2;
	public float x = 0.2f;
	public float y = 0;
	public float scale = 1;

	// Use this for initialization
	void Awake()
	{
	}

}
