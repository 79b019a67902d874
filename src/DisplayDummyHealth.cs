using UnityEngine;

/// <summary>
/// Shows the linked health's current hp as text every frame.
/// </summary>
public class DisplayDummyHealth : MonoBehaviour {
	public EnemyHealth health;
	private TextMesh textMesh;
	// Use this for initialization
	void Start () {
		textMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		textMesh.text = "" + health.hp;
	}
}
