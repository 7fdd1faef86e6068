/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;

public class Gamegame : MonoBehaviour {
	
	void Start () {
	
	}

	void Update () {
	
	}
}
