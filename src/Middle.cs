/*
 * Loads the Main scene as soon as this object's scene starts.
 */
using UnityEngine;

public class Middle : MonoBehaviour {
	
	void Start() {
		
		Application.LoadLevel("Main");
	}
	
	void Update() {
	
	}
}
