/*
 * Draws one on-screen button that loads the scene at build index 1 when clicked.
 */
using UnityEngine;

[System.Serializable]
public class MenuScript : MonoBehaviour {

	public virtual void Start () 
	{
		
	}
	
	public virtual void Update () 
	{
		
	}
	
	public virtual void OnGUI () {
		
		if(GUI.Button (new Rect(20, 40, 80, 20), "Level 1"))
		{	Application.LoadLevel(1);		
		}
	}
}
