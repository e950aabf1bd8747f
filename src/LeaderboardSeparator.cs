/*
 * Holds no logic; it only tags its GameObject with this component type.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardSeparator : MonoBehaviour {

}
