/*
 * Sets the material's _Highlighted float to 1 while the mouse is over the object and to 0 when it
 * leaves.
 */
using UnityEngine;
 
namespace TormeNia
{
public class highlightAnimated : MonoBehaviour {
 
	Material mat;
 
	void Start () {
		mat = GetComponent<Renderer>().material;
	}
 
	void OnMouseEnter(){
		switchhighlighted(true);
	}
 
	void OnMouseExit(){
		switchhighlighted(false);
	}
 
	void switchhighlighted(bool highlighted){
		mat.SetFloat("_Highlighted", (highlighted? 1f:0f));
	}
}
}
