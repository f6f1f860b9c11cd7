using UnityEngine;

/// <summary>
/// This component currently does nothing every frame.
/// </summary>
public class JetEffectControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
