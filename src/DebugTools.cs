/*
 * Debug panel for faking premium status, kept only in the Windows editor. One button toggles the
 * panel. One flips the value AlvitroHelper.Auth returns in the editor. One flips IsPremiumAccount
 * directly, which raises AuthEvent so lock components update at once. Labels are rebuilt from
 * AlvitroHelper's static state on start, on each panel toggle and after each button press.
 */
using ValraDex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
         
public class DebugTools : MonoBehaviour {

    public Button DebugToolsButton;
    bool DebugToolsPanelShow = false;
    public GameObject DebugToolsPanel;
    public Text CurrentState;
    public Button AuthReturnButton;
    public Button AuthChangeButton;
    /// <summary>
    /// Copied once when the class is first used. Later flips update both this copy and, through
    /// DebugAuthReturnSet, the helper's field, but changes made to that field elsewhere are not
    /// seen here.
    /// </summary>
    static bool AuthReturn = AlvitroHelper._DebugAuthReturn;
    void Awake()
	{
		// Kept only in the Windows editor, where AlvitroHelper.Auth uses the debug return value.
		if (Application.platform != RuntimePlatform.WindowsEditor) 
		{
			this.gameObject.SetActive(false);
		} else {
			// Keeps the panel alive across scene loads, since this object is not recreated in
			// later scenes.
			DontDestroyOnLoad(gameObject);
		}
    }
    private void OnShowPanel()
    {
        CurrentState.text = "Auth : " + AlvitroHelper.IsPremiumAccount;
        Text text = AuthReturnButton.GetComponentInChildren<Text>();
        text.text = "Auth Return :"+AuthReturn;

        bool currentAuth = AlvitroHelper.IsPremiumAccount;
        Text text2 = AuthChangeButton.GetComponentInChildren<Text>();
        text2.text = "Auth Change :" + currentAuth +"->"+!currentAuth;



    }
    void Start()
    {
		DebugToolsButton.onClick.AddListener(()=>{
            // Toggles from the local flag, not the panel's active state. The flag starts false, so
            // a panel that starts visible stays visible on the first click and hides on the
            // second.
            DebugToolsPanel.SetActive(!DebugToolsPanelShow);
            DebugToolsPanelShow = !DebugToolsPanelShow;
            // Labels are refreshed on hide as well as show.
            OnShowPanel();
            
        });

        Text text = AuthReturnButton.GetComponentInChildren<Text>();
        text.text = "Auth Return :"+AuthReturn;
        AuthReturnButton.onClick.AddListener(()=>{
            AuthReturn = !AuthReturn;
            AuthReturnOnClick(AuthReturn);
            Text texts = AuthReturnButton.GetComponentInChildren<Text>();
            texts.text = "Auth Return :"+AuthReturn;

        });

        bool currentAuth = AlvitroHelper.IsPremiumAccount;
        Text text2 = AuthChangeButton.GetComponentInChildren<Text>();
        text2.text = "Auth Change :" + currentAuth +"->"+!currentAuth;
        AuthChangeButton.onClick.AddListener(()=>{
            bool current = AlvitroHelper.IsPremiumAccount;
       

            // Setting the flag raises AuthEvent. For example, with current true it sets false, and
            // the label below then reads "false->true".
            AuthChange(!current);
            Text texts = AuthChangeButton.GetComponentInChildren<Text>();
            // The label shows the new value, then its opposite, in the same format as the initial
            // label, so it describes what the next press will do.
            texts.text ="Auth Change :" + !current +"->"+current;
            CurrentState.text = "Auth : " + AlvitroHelper.IsPremiumAccount;


        });
        CurrentState.text = "Auth : " + AlvitroHelper.IsPremiumAccount;

    }
    /// <summary>
    /// Static wrappers so the button lambdas only pass the new value through.
    /// </summary>
    public static void AuthReturnOnClick(bool authReturn)
    {
        AlvitroHelper.DebugAuthReturnSet(authReturn);
    }
    public static void AuthChange(bool authValue)
    {
        AlvitroHelper.DebugAuthChange(authValue);
    }
}
