using UnityEngine;
using UnityEngine.UI;
using ValraDex;
// usage: add AlvitroLockGameObject script to your gameobject and attach the gameobject to component 


public class AlvitroLockGameObject : MonoBehaviour 
{

	public GameObject lockGameObject;
	public bool alwaysUnlock;
	// Use this for initialization
	void Start () {
		if(lockGameObject != null)
		{
			AlvitroHelper.AuthEvent += DealLock;
			DealLock(AlvitroHelper.IsPremiumAccount);
		}
	}
	
	void DealLock(bool IsPremiumAccount)
	{
		if (lockGameObject != null)
		{
			// alwaysUnlock hides the object whatever the premium state is.
			if(alwaysUnlock)
			{
				lockGameObject.SetActive(false);
				return ;
			}

			if (IsPremiumAccount) 
			{
				lockGameObject.SetActive(false);
			}
			else {
				lockGameObject.SetActive(true);
			}
		}
	}

	void OnDestroy()
	{
		AlvitroHelper.AuthEvent -= DealLock;
	}
}
