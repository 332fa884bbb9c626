using UnityEngine;
 
using GARVALIX.Scheme.States;
 
/// <summary>
/// Start and Update are empty, so this component has no behaviour.
/// </summary>
public class GARVALIX_SensorHandler : MonoBehaviour {
 
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
