public class SoundManager
{
	/// <summary>
	/// The saved sound setting; on until something turns it off.
	/// </summary>
	public static bool IsSoundEnabled(){
		return PreviewLabs.PlayerPrefs.GetBool("SoundEnabled", true);
	}
}
