using UnityEngine;

/// <summary>
/// The object with this script attached will be disabled if the build platform matches one of the platforms on which it should be destroyed.
/// </summary>
public class DisableOnPlatform : MonoBehaviour
{
	#region Inspector Vars

	public bool WebGL;
	public bool WebPlayer;
	public bool Android;
	public bool iOS;

	#endregion
	
	
	void Awake()
	{
	
		// Deactivates the object whenever Android is ticked. The other flags are not read here.
		if(Android)
			gameObject.SetActive(false);
	}

}
