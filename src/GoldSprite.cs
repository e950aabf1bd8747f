/*
 * A gold pickup that turns to face the main camera every frame while keeping its own up axis. When
 * applied, it adds qte gold, plays the collect sound and destroys itself.
 */
using UnityEngine;
using VelnoLia.TunnelRush;

public class GoldSprite : Interactable {

	private Transform cameraToLookAt;

	public int qte;

	private void Awake(){
		cameraToLookAt = Camera.main.transform;
	}

	private void Update(){
		// The part of the camera offset that lies along transform.up is removed, so LookAt aims at
		// the camera projected onto the sprite's plane and the sprite only turns around its up
		// axis.
		float amountToFaceForward = Vector3.Dot (transform.up, cameraToLookAt.position - transform.position);
		Vector3 pos = cameraToLookAt.position - transform.up * amountToFaceForward;
		transform.LookAt (pos, transform.up);
	}

	protected override void Apply(){
		CurrencyManager.addGold (qte);
		SoundManager.PlaySfx ("Collectable");
		Destroy (this.gameObject);
	}
}
