using UnityEngine;

public class WeaponBobbing : MonoBehaviour {
		
		//The Items Arm container will push the items back
	 	public Transform items;
		private Vector3 itemsOrigin;
	 
		//Item's bobbing will happen in their own container
		public Transform itemsWalkBobble;
		private Vector3 itemsOriginWalk;
		
		//The bobbing speed and distance
		public float horizontal = 0.06f;
		public float horizontalSpeed = 5.0f;
		public float vertical = 0.1f;
		public float verticalSpeed = 2.0f;
		//Timer to keep time between walks
		private float bobbleTimer = 0.0f;
		//Is player walking or not?
		private bool walking = false;
		
		//And this is to make the bobbing slower and bouncier
		private float drag=1.0f;
	 	
	 //Initialize the start positions of all parts
	 void OnEnable()
	 {
		
		itemsOrigin = items.localPosition;
		itemsOriginWalk=itemsWalkBobble.localPosition;
	 }
 
 	
 	//Items move back after pushed forward
	public void OnItemsShiftComplete(){                                        
	    iTween.MoveTo(items.gameObject,iTween.Hash("position", itemsOrigin, "islocal", true, "time", 0.4f,"easetype", iTween.EaseType.easeOutQuad));
	   
	}
 
 //Start walking
	public void StartWalk(){
		walking=true;
	}
 
 	void Update ()
	{
	
		if(walking){	 
		
		drag=1f;
		} else {
		
		// Without walking the bobbing slows by 5% per frame instead of snapping back.
		drag*=0.95f;
		}
		
		bobbleTimer += Time.deltaTime * drag;
		// Wraps once a full 2π has passed so the timer stays small.
		if (bobbleTimer > Mathf.PI * 2)
			bobbleTimer = 0;

		// Subtracting half the amplitude centres the sway just below and left of the origin.
		Vector3 bobPosition =new Vector3(
			Mathf.Sin(bobbleTimer* horizontalSpeed) * horizontal - (horizontal / 2),
			Mathf.Cos(bobbleTimer* verticalSpeed) * vertical - (vertical / 2), itemsOriginWalk.z
		);
		
		iTween.MoveUpdate (itemsWalkBobble.gameObject,iTween.Hash("position", bobPosition, "islocal", true, "time", 0.02f));
		

	}
	
	//Let's stop!
	public void StopWalk(){
		walking=false;
	}
	
	//Pushing the weapons away for specific reasons!
	public void Jump()
	{
		// Both shifts nudge the arm, then OnItemsShiftComplete eases it back to the origin stored
		// in OnEnable.
		iTween.MoveBy(items.gameObject,iTween.Hash("y",0.1f,"islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "OnItemsShiftComplete", "oncompletetarget", gameObject));
	}
	
	public void Land()
	{
		iTween.MoveBy(items.gameObject,iTween.Hash("y",-0.1f,"islocal", true, "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnItemsShiftComplete", "oncompletetarget", gameObject));
	}
}
