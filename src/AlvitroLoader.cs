/*
 * A MonoBehaviour that holds a private VideoPlayer field and defines no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
public class AlvitroLoader : MonoBehaviour 
{
	VideoPlayer _mPlayer;

}
