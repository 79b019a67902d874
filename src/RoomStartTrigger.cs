/*
 * Floor trigger that starts an arena. It dims itself at Start and, while activated, pulses between
 * dim and its original colour. On the player's touch it turns off its collider and raises
 * OnTriggered with its position.
 */
using UnityEngine;

public class RoomStartTrigger : MonoBehaviour {

	public delegate void TriggerEvent(Vector3 position);
	public TriggerEvent OnTriggered;

	public bool activated;
	private HSLColor baseColor;
	private HSLColor hslColor;
	private Transform player;
	private float counter;

	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
		baseColor = HSLColor.FromRGBA(renderer.material.color);
		hslColor = HSLColor.FromRGBA(baseColor);
		hslColor.l = 0.1f;
		renderer.material.color = hslColor;
	}

	void Update(){
		if(activated){

			// The pulse speeds up as the player comes closer: 4 per second at 0 units and 2 at 15.
			float distanceCoeff = 1-(Vector3.Distance(transform.position, player.position)/30f);
			counter += Time.deltaTime*distanceCoeff*4f;
			renderer.material.color = Color.Lerp(hslColor, baseColor, Mathf.PingPong(counter, 1f));
		}
	}

	void OnTriggerEnter(Collider other){

		if(other.CompareTag("Player")){
			collider.enabled = false;
			
			if(OnTriggered != null){
				OnTriggered(transform.position);
			}
		}
	}
}
