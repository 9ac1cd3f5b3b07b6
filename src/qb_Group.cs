/*
 * A named group that parents added objects under its own transform. Hide, Show, Freeze and
 * UnFreeze only set flags, and CleanUp destroys the group and its children at once.
 */
using UnityEngine;

///<summary>
/// provides functionality to store qb_Object class
/// qb_Objects
///</summary>

public class qb_Group : MonoBehaviour {
	public string groupName;
	bool visible;
	bool frozen;
	
	public void AddObject(GameObject newObject){
		newObject.transform.parent = this.transform;
	}
	
	public void Hide(){
		visible = false;
	}
	
	public void Show(){
		visible = true;
	}	
	
	public void Freeze(){
		frozen = true;
	}
	
	public void UnFreeze(){
		frozen = false;
	}
	
	public void CleanUp(){
		DestroyImmediate(this.gameObject);
	}
}
