/*
 * A collectible book spins in place and, once picked up, unlocks its type in Controller, completes
 * the attached MiniQuest, announces itself and removes itself, after a short cutscene camera shot
 * when one is available. Shortly after it starts, it checks whether its type is already unlocked.
 * If it is, it completes the quest at once and destroys itself together with its enemies.
 */
using UnityEngine;
using DG.Tweening;

public class Book : MonoBehaviour 
{
	public	Enemy[] enemies;
	public	BookType type;
	public  GameObject particleEffect;

	Transform myTransform;
	Camera cutSceneCamera;
	
	float speed = 20; 
	
	void Start()
	{
		myTransform = transform;
		
		Invoke("CheckForAlreadyQuestCompletion",0.3f);
	}
	
	void CheckForAlreadyQuestCompletion()
	{
		if(GetComponent<MiniQuest>() && Controller.IsBookUnlocked(type))
		{
			GetComponent<MiniQuest>().CompleteMiniQuest();
			if(enemies.Length > 0)
			{
				foreach(Enemy enemy in enemies)
				{
					if(enemy)
					{
						enemy.HideMiniMapItem();
						Destroy(enemy.gameObject);
					}
				}
			}
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		myTransform.Rotate(Vector3.up*Time.deltaTime*speed);
	}
	
	void DestroySelf()
	{
		if(cutSceneCamera)
		{
			cutSceneCamera.gameObject.SetActive(false);	
		}
		
		Destroy(gameObject);
	}
	
	public void PickUp()
	{
		GetComponent<Collider>().enabled = false;
		
		Controller.UnlockBook(type);		
		GetComponent<MiniQuest>().CompleteMiniQuest();
		
		var bookName = string.Empty;
		switch(type)
		{
			case BookType.kBlack:
			{
				bookName = "Black";
				break;
			}
			
			case BookType.kBlue:
			{
				bookName = "Blue";
				break;
			}

			case BookType.kGreen:
			{
				bookName = "Green";
				break; 
			}

			case BookType.kOrange:
			{
				bookName = "Orange";
				break;
			}
			default:
			{
				break;
			}
		}
		
		bookName += " Book"; 
		
		GameController.SharedController().soundManager.PlayBookSound();
		GameController.SharedController().ShowAchNotification(bookName + " Collected!", 20);
		
		
		// Multiplies the spin by twenty (400 degrees per second with the default 20) and tweens it
		// down to zero over four seconds.
		DOTween.To( x => speed = x, speed*20, 0, 4);		
		cutSceneCamera = GameController.SharedController().cutSceneCamera;
		if(cutSceneCamera)
		{
			cutSceneCamera.gameObject.SetActive(true);	
			// Puts the camera one unit in front of and one unit above the book, in the book's
			// local space, then aims it at the book.
			cutSceneCamera.transform.position = transform.TransformPoint(Vector3.forward + Vector3.up);
			cutSceneCamera.transform.LookAt(transform);		
			
			// With a camera, destruction waits two seconds; DestroySelf then turns the camera off.
			Invoke("DestroySelf",2);
		}
		else
		{
			DestroySelf();
		}		
	}
}
