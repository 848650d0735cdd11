using UnityEngine;

public class AnimationManager: MonoBehaviour
{
	
	public CharacterAnimations[] characters;
	// singleton stuff
	private static AnimationManager _inst;  // singleton instance

	public static AnimationManager Instance // singleton getter
	{
		get // получение экземпляра
		{
			// if t hasn't been created yet, go find it!
			if (!_inst)
			{
				GameObject go = GameObject.FindGameObjectWithTag("AnimationManager");
				if (!go)
				{
					go = new GameObject();
					go.tag = "AnimationManager";
				}
				//try get the constant from the level, otherwise create it
				_inst = go.GetComponent<AnimationManager>();
				if (!_inst)
				{
					_inst = go.AddComponent(typeof(AnimationManager)) as AnimationManager;
				}
			}

			return _inst;
		}
	}

	void Awake()
	{
		if (characters != null)
		{
			bool allchars = true;
			for (int i = 0; i < characters.Length; i++)
			{
				allchars = true;
				for (int j = 0; j < characters.Length && allchars; j++)
				{

					if (characters[i].character==characters[j].character && i!=j)
					{
						print("Character animatons "+characters[i].gameObject.name+" and "+characters[j].gameObject.name+" reference the same character!");
						allchars = false;
						break;
					}
				}
			}
		}
	}
}
