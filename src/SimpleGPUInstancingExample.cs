/*
 * Spawns 1000 copies of a prefab at random positions and gives each its own random _Color through
 * a MaterialPropertyBlock, so all of them can share one material with instancing enabled.
 */
using System;
using UnityEngine;
 
public class SimpleGPUInstancingExample : MonoBehaviour {
 
	public Transform Prefab;
	public Material InstancedMaterial;
 
 
	void Awake () {
		InstancedMaterial.enableInstancing = true;
		int boundLength = 5;
 
		for (int i = 0; i < 1000; i++) {
			// boundLength is an int, so the int overload of Random.Range is used: x and z are
			// whole numbers from -5 to 4, and y from 0 to 9.
			Transform t = Instantiate (Prefab, new Vector3 (UnityEngine.Random.Range (-boundLength, boundLength), boundLength+UnityEngine.Random.Range (-boundLength, boundLength), UnityEngine.Random.Range (-boundLength, boundLength)), Quaternion.identity);
			MaterialPropertyBlock props = new MaterialPropertyBlock ();
			Color color = new Color(UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f));
			props.SetColor ("_Color",color);
			t.GetComponent<MeshRenderer>().SetPropertyBlock (props);
		}
	}
}
