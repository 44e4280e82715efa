/*
 * Overrides five MainSceneBase scene hooks with empty bodies; the start coroutine only yields one
 * frame.
 */
using System.Collections;
using UnityEngine;

public class CardEvoScene : MainSceneBase
{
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
