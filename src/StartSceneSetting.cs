using UnityEngine;
using UnityEngine.SceneManagement;
using ValraDex;
public class StartSceneSetting : MonoBehaviour 
{
	/// <summary>
	/// Runs after the first scene loads. If that scene is not AlvitroInit and no AlvitroGlobal exists,
	/// AlvitroInit is loaded so the intro and SDK start first.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static public void Initialize()
	{
        if(SceneManager.GetActiveScene().name == "AlvitroInit")
        {
            return;
        }

	    if (AlvitroGlobal._alvitroGlobal == null)
	    {
	        SceneManager.LoadScene("AlvitroInit");
	    }
    }
}
