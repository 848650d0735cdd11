/*
 * Holds the frame animations of one character, identified by the integer character, and on Awake
 * copies its x onto each animation that is set, logging a message for unset entries.
 */
using UnityEngine;

public class CharacterAnimations : MonoBehaviour
{
	public int character;
	public FramedAnimation[] animations;
	public float x = 0.2f;

	void Awake()
	{
		if (animations != null)
		{
			bool allAnims = true;
			for (int i = 0; i < animations.Length; i++)
			{
				allAnims = true;
				if (animations[i]!=null)
					animations[i].x = x;
				// The message is printed once for each pair in which either entry is unset, so one
				// unset entry in n produces 2n-1 messages.
				for (int j = 0; j < animations.Length && allAnims; j++)
				{
					if (animations[i] == null || animations[j] == null)
					{
						print(gameObject.name+" : NULL ANIMATION");
						continue;
					}
				}
			}
		}
	}
}
