/*
 * Turns the button's vibration animation on or off through the Animator's "vib" bool, and does
 * nothing when the object has no Animator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PresentButton : MonoBehaviour
{
    Animator anim = null;

    void Awake()
    {
        anim = this.gameObject.GetComponent<Animator>();
    }

	public void StartVibration()
	{
        if( anim != null )
		{
			anim.SetBool( "vib", true );
		}
		
	}
    public void StopVibration()
    {
        if (anim != null)
        {
            anim.SetBool("vib", false);
        }
    }
}
