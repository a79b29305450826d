/*
 * Hides a lock button for premium users and shows it otherwise. A click asks AlvitroHelper to run
 * an auth check. Its result comes back through AuthEvent and re-applies the same visibility rule.
 * The subscription made in Start is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using ValraDex;

// usage: add AlvitroLockButton script to lock button and attach the button to component 
public class AlvitroLockButton : MonoBehaviour {

    public Button lockButton;

    // Use this for initialization
    void Start () {
        // With no button assigned nothing is subscribed, and the removal in OnDestroy then does
        // nothing.
        if(lockButton != null)
        {
            AlvitroHelper.AuthEvent += DealLock;

            lockButton.onClick.AddListener(() =>
            {
                LockOnClick();
            });
            // Initial visibility comes from the cached flag, because AuthEvent fires only when the
            // flag is next set.
            if(ValraDex.AlvitroHelper.IsPremiumAccount)
            {
                lockButton.gameObject.SetActive(false);
            }
            else 
            {
                lockButton.gameObject.SetActive(true);
            }
        }
	}

	private void LockOnClick()
    {
		AlvitroHelper.Auth();
    }

    void DealLock(bool IsPremiumAccount)
    {
        if(lockButton != null)
        {
            if(IsPremiumAccount)
            {
                
                lockButton.gameObject.SetActive(false);
            }
            else 
            {
                
                lockButton.gameObject.SetActive(true);
            }
        }
    }

	void OnDestroy()
	{
		AlvitroHelper.AuthEvent -= DealLock;
	}
}
