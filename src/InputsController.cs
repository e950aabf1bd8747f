/*
 * Write-only instance properties copy left and right button states into static flags, which any
 * code can read without a reference to this component.
 */
using UnityEngine;
using VelnoLia.TunnelRush;

public class InputsController : MonoBehaviour {

	public static bool leftButtonDown=false;
	public static bool rightButtonDown=false;

	public bool LeftButtonDown{
		set{
			leftButtonDown = value;
		}
	}

	public bool RightButtonDown{
		set{
			rightButtonDown = value;
		}
	}
}
