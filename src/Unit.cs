/*
 * Plays one of four voices at random when pressed and sets the Animator's "press" bool. Further
 * presses are ignored until onPressEnd clears the flag, and a voice still playing from the
 * previous press is stopped first.
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
    Animator anim = null;
	private bool pressFlag = false;
	private string lastVoice = string.Empty;//直近で鳴らしたボイス

    void Awake()
    {
        anim = this.gameObject.GetComponent<Animator>();
    }

	public void onPress()
	{
		if (!pressFlag) {
			pressFlag = true;

			if(SoundManager.Instance.IsPlayVoiceID(lastVoice))
			{
				SoundManager.Instance.StopVoice(lastVoice);
			}

			// With the int overload, Random.Range excludes the upper bound, so ran is 0 to 3 and
			// each voice has one chance in four.
			int ran = Random.Range(0, 4);
			string voice;
			if(ran == 0)voice = "04/04_0001";
			else if(ran == 1)voice = "04/04_0008";
			else if(ran == 2)voice = "04/04_0013";
			else voice = "04/04_0596";

			SoundManager.Instance.PlayVoice(voice, false);
			
			var splitVoice = voice.Split('/');
			// Keeps only the part after the last slash, so "04/04_0013" becomes "04_0013". This is
			// the form passed to IsPlayVoiceID and StopVoice on the next press.
			lastVoice = splitVoice[splitVoice.Length - 1];
			
			anim.SetBool("press", true);
		}
	}

	public void onPressEnd()
	{
		pressFlag = false;	
		anim.SetBool("press", false);
	}

    public void PlayLeaveVoice()
    {
        SoundManager.Instance.PlayVoice("04/04_0042", false);
    }
}
