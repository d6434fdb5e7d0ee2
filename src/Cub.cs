/*
 * Poses and skins a cub next to the player. Init triggers Sit, drops the cub onto the ground
 * beside the player, sets its local yaw to 180 and registers it as the player's cub. After 0.25 s
 * it applies the material and tattoo stored for family slot 4 to every mesh.
 */
using UnityEngine;
using SWS;

public class Cub : MonoBehaviour 
{
	public SkinnedMeshRenderer[] meshRenderers;
	private const int familyNumber = 4;
	public int tatooMatIndex = 1;
	
	private void Start () {
	}
	
	private void PlaceAtBack (float zPosDiff,float yPos)
	{
		float xPosDiff = -1f;
		Transform playerTransform = GameController.SharedController().player.transform;
		// The point is zPosDiff along the player's forward and one unit to the player's left.
		Vector3 checkPosition = playerTransform.position + 
			playerTransform.forward * zPosDiff + playerTransform.right * xPosDiff;
		checkPosition.y = yPos;
		RaycastHit hit;
		// The ray is cast down from yPos (the player's height plus 5 in Init), so the cub lands on
		// the surface below that point; with no hit its position is unchanged.
		if(Physics.Raycast(checkPosition,Vector3.down,out hit)) {
			transform.position = hit.point;
		}
	}
	
	public void Init() {
		Animator cubAnimator = GetComponentInChildren<Animator>();
		cubAnimator.SetTrigger("Sit");
		PlaceAtBack (0f, GameController.SharedController().player.transform.position.y + 5f);
		transform.localEulerAngles = new Vector3(0f,180f,0f);
		GameController.SharedController().player.cub = this;
		Invoke("UpdateTexture",.25f);
		Invoke("UpdateTatoo",.25f);
	}
	
	public void UpdateTexture() {
		int textureIndex = Controller.GetTextureIndex(familyNumber);
		for(int i = 0; i < meshRenderers.Length; i++) {
			meshRenderers[i].material = GameController.SharedController().characterEditor.mats[textureIndex];
		}
	}
	
	public void UpdateTatoo() {
		int tatooIndex = Controller.GetTatooIndex(familyNumber);
		for(int i = 0; i < meshRenderers.Length; i++) {
			meshRenderers[i].materials[tatooMatIndex].mainTexture = GameController.SharedController().characterEditor.tatooTextures[tatooIndex];
		}
	}
}
