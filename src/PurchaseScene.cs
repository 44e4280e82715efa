/*
 * A scene with every MainSceneBase hook overridden empty; its start coroutine yields once and
 * ends.
 */
using UnityEngine;
using System.Collections;

public class PurchaseScene : MainSceneBase 
{
	//*************************************************
	// PurchaseScene Methods
	//*************************************************
	protected override void SceaneAwake()
	{
	}
	
	protected override IEnumerator SceaneStart()
	{
		yield return null;
	}
	
	protected override void SceaneUpdate()
	{
	}
	
	protected override void SceaneOnDestroy()
	{
	}
	
	protected override void SceaneOnGUI()
	{
	}
}
