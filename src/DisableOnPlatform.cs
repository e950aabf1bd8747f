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
	
		// Only the flag of the platform this build is for is read.
		bool disable = false;
#if UNITY_WEBGL
		disable = WebGL;
#elif UNITY_WEBPLAYER
		disable = WebPlayer;
#elif UNITY_ANDROID
		disable = Android;
#elif UNITY_IOS
		disable = iOS;
#endif
		if(disable)
			gameObject.SetActive(false);
	}

}
