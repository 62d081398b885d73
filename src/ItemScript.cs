/*
 * A pickup: when a Player-tagged collider enters, it hides itself, adds one pearl to the scene's
 * UIGameScript count and plays the player's eating animation.
 */
using UnityEngine;

public class ItemScript : MonoBehaviour {
    
	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.CompareTag("Player")){
			gameObject.SetActive(false);
			
            UIGameScript gameUI = FindObjectOfType<UIGameScript>();
            gameUI.SetPearl(gameUI.GetPearlCount() + 1);

			Animator anim = coll.gameObject.GetComponent<Animator>();
			anim.Play("pc_eat_head");
		}
	}
}
