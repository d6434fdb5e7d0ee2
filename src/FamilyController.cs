/*
 * Spawns the player's family 0.2 s after start. Each unlocked slot from 1 to maxFamilyMembers gets
 * a FamilyMember. Members that are not yet friends also get a FamilyInteraction and an 8-unit
 * trigger sphere, and are placed at their slot's starting point. Slot 4 is the cub: ShowCub places
 * a cub model one unit left of the player, and CubBorned marks slot 4 as unlocked and friendly.
 * Past story step 6, a half-scale slot-4 member is also created.
 */
using UnityEngine;

public class FamilyController : MonoBehaviour
{
	public FamilyMember familyPrefab;
	public GameObject cubPrefab;
	public int maxFamilyMembers = 4;
	public Transform[] nonFriendsStartingPoints;
	
	private void Start ()
	{
		Invoke("SetupStartingFamily",.2f);
	}
	
	public void ShowCub () 
	{
		GameObject cub = Instantiate(cubPrefab);
		cub.transform.localScale = cubPrefab.transform.localScale;
		cub.transform.position = GameController.SharedController().player.transform.TransformPoint( new Vector3(-1f,0f,0f));
		cub.transform.eulerAngles = GameController.SharedController().player.transform.eulerAngles;
	}

	public void CubBorned() {
		Controller.UnlockFamilyMember(4);
		Controller.MakeFamilyFriend(4);
		Controller.CubBorned ();
	}
	
	private void SetupStartingFamily ()
	{
		int storyNumber = Controller.GetStoryNumber();
		// Skipped only when the player is the cub at story step 6; e.g. story 7 with an adult
		// player spawns the members and then the half-scale cub.
		if(!(GameController.SharedController().player.IsCub && storyNumber == 6)) {
		for (int i = 0; i < maxFamilyMembers; i++) {
			if (Controller.IsFamilyMemberUnlocked (i + 1)) {
				FamilyMember familyMember = Instantiate (familyPrefab);
				familyMember.familyNumber = i + 1;
				familyMember.transform.localScale = familyPrefab.transform.localScale;
				familyMember.name = "FamilyMember_" + (i + 1);
				if (!Controller.IsFamilyFriend (i + 1)) {
					familyMember.gameObject.AddComponent<FamilyInteraction>();
					SphereCollider collider = familyMember.gameObject.AddComponent<SphereCollider>();
					collider.radius = 8f;
					collider.isTrigger = true;
					// nonFriendsStartingPoints is indexed by slot minus one, so it needs an entry
					// for each slot that can be a non-friend; friends keep the prefab's position.
					familyMember.transform.position = nonFriendsStartingPoints[i].position;
				}
			}
		}
	}
		if (storyNumber > 6) {
			CreateFollowingCub ();
		}
	}
	
	private void CreateSittingCub() {
		GameObject cubGo = Instantiate(cubPrefab);
		Cub cub = cubGo.GetComponent<Cub>();
		cub.transform.localScale = cubPrefab.transform.localScale;
		cub.Init();
		
		FamilyMember familyMember = Instantiate (familyPrefab);
		familyMember.familyNumber = 4;
		familyMember.transform.localScale = familyPrefab.transform.localScale * .5f;
		familyMember.name = "Cub";
	}
	
	private void CreateFollowingCub() {
		int familyNumber = 4;
		FamilyMember familyMember = Instantiate (familyPrefab);
		familyMember.familyNumber = familyNumber;
		familyMember.transform.localScale = familyPrefab.transform.localScale * .5f;
		familyMember.name = "FamilyMember_" + (familyNumber);
		if (!Controller.IsFamilyFriend (familyNumber)) {
			familyMember.gameObject.AddComponent<FamilyInteraction>();
			SphereCollider collider = familyMember.gameObject.AddComponent<SphereCollider>();
			collider.radius = 8f;
			collider.isTrigger = true;
			familyMember.transform.position = Vector3.zero;
		}
	}
}
