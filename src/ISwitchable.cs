///<summary>A scene element that its own script switches on and off.</summary>
public interface ISwitchable
{
	///<returns>Whether the element could be switched as asked.</returns>
	bool EnableElement(bool bEnable);
}
