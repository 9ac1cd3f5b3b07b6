using UnityEngine;

/// <summary>
/// provides functionality to store 
/// qb_Group objects 
/// </summary>

public class qb_ObjectContainer : MonoBehaviour {
	
}
