/*
 * Fades the sprite during play and destroys the object once its alpha goes negative; outside play
 * the sprite stays invisible.
 */
using UnityEngine;

public class Transparenter : MonoBehaviour {

	public SpriteRenderer link;
	public float transparency = 1.0f;
	public float decrease = 0.0001f;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (GameController.mainController.game){
			
		// With the defaults this takes about 10000 frames.
		transparency -= decrease;
		link.color = new Color(1,1,1,transparency);
		if (transparency < 0 ){
			Destroy(gameObject);
		}
		}
		else {
			transparency = 0;
			link.color = new Color(1,1,1,transparency);
		}
	}
}
