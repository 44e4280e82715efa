/*
 * Passes the popup's skill and info button presses on to the onClickSkill and onClickInfo
 * delegates.
 */
using UnityEngine;

public class PopupUnit : Popup
{
    public OnClick  onClickSkill;
    public OnClick  onClickInfo;

	//Popup提供関数
	public void CallBack_OnClickSkill()
	{
        onClickSkill();
	}
    //Popup提供関数
    public void CallBack_OnClickInfo()
    {
        onClickInfo();
    }

}
