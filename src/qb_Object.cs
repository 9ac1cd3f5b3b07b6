using UnityEngine;

/// <summary>
/// Prefab instances in the qb environment are wrapped
/// in the qb_Object class.
/// </summary>

public class qb_Object : MonoBehaviour {
	
}
