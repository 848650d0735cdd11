/*
 * Holds SoundContainerRandom references for voices, dialog, close-ups, inventory and the phone,
 * reached through a lazily created singleton. GetTypeSound maps a TypeType value to one of the
 * five voice containers, or to null.
 */
using UnityEngine;

public class SoundCfg : MonoBehaviour {

	public enum TypeType
	{
		NONE,
		TALK_MALE,
		TALK_FEMALE,
		PHONE_MALE,
		PHONE_FEMALE,
		EDNA
	}
	
	// Ctrl+C & Ctrl+V this part everywhere you need to use it
	private static SoundCfg _inst;
	
	/// <summary>
	/// On first access, it looks for an object tagged SoundCfg, creates an empty one if none is
	/// found, and adds this component if it is missing; the result is cached in _inst.
	/// </summary>
	public static SoundCfg Instance 
	{
		get {
			// Unity's bool test treats a destroyed component as false, so a lost instance is
			// looked up again.
			if(!_inst) 
			{
				// check if there is one object defined in the editor...
				GameObject inst = GameObject.FindGameObjectWithTag("SoundCfg");
				// if not, set one up
				if(!inst) 
				{
					inst = new GameObject();
					inst.tag = "SoundCfg";
				}
				// local reference
				_inst = inst.GetComponent<SoundCfg>();
				// if the GameObject has no Manager script, add one
				if(!_inst) 
				{
					_inst = inst.AddComponent(typeof(SoundCfg)) as SoundCfg;
				}
			}
			return _inst;
		}
	}
	
	public SoundContainerRandom malePhoneType;
	public SoundContainerRandom femalePhoneType;
	
	public SoundContainerRandom maleTalkType;
	public SoundContainerRandom femaleTalkType;
	public SoundContainerRandom ednaTalkType;
	
	public SoundContainerRandom typingAbruptEnding;
	public SoundContainerRandom dialogEndSound;
	public SoundContainerRandom dialogOptionChooseSound;
	
	public SoundContainerRandom closeupOpen;
	public SoundContainerRandom closeupClose;
	
	public SoundContainerRandom pickupSound;
	
	public SoundContainerRandom inventoryOpen;
	public SoundContainerRandom inventoryClose;
	public SoundContainerRandom inventoryScroll;
	
	public SoundContainerRandom phoneActivation;
	public SoundContainerRandom phoneCallAccept;
	public SoundContainerRandom phoneCallRefuse;
	public SoundContainerRandom phoneCallEnd;
	public SoundContainerRandom phoneScroll;
	public SoundContainerRandom phoneSelectContact;
	public SoundContainerRandom phoneError;
	
	public SoundContainerRandom phoneAmbient;
	public SoundContainerRandom phoneTune;
	
	public SoundContainerRandom GetTypeSound(TypeType type)
	{
		switch(type)
		{
			case TypeType.NONE:
				// NONE yields no sound, the same as any value outside the enum.
				return null;
			case TypeType.PHONE_FEMALE:
				return femalePhoneType;
			case TypeType.PHONE_MALE:
				return malePhoneType;
			case TypeType.TALK_FEMALE:
				return femaleTalkType;
			case TypeType.TALK_MALE:
				return maleTalkType;
			case TypeType.EDNA:
				return ednaTalkType;
		}
		
		// Reached only by integer values cast to TypeType that match no listed member.
		return null;
	}
}
