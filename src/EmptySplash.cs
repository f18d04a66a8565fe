using UnityEngine;

/// <summary>
/// Jumps straight to the Splash scene with no delay.
/// </summary>
public class EmptySplash : MonoBehaviour {

	// Use this for initialization
	void Start () {
        SingletonScriptableObject<BlackBoard>.Instance.LoadScene("Splash", 0f);
	}
}
