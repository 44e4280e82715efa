/*
 * Drives the dialog's Animator with two bool flags, IsDungeon for In and Out and IsStage for In2
 * and Out2, and writes a dungeon name into its NameValue child.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonDialog : MonoBehaviour 
{
	public Animator anim;
	
	private void Awake()
	{
		// Replaces any Animator set in the inspector with the one on this object.
		anim = gameObject.GetComponent<Animator>();
	}
	
	public void In()
	{
		anim.SetBool("IsDungeon", true);
	}
	
	public void Out()
	{
		anim.SetBool("IsDungeon", false);
	}
	
	public void In2()
	{
		anim.SetBool("IsStage", true);
	}
	
	public void Out2()
	{
		anim.SetBool("IsStage", false);
	}
	
	public void SetAnimEnable(bool enable)
	{
		anim.enabled = enable;
	}
	
	public void SetData(string dungeonName, string imagePath)
	{
		Text txtName = gameObject.transform.FindChild("NameValue").GetComponent<Text>();
		txtName.text = dungeonName;
	}
}
