/*
 * Shows a skill's name, description and mana cost in a yes/no dialog and runs the caller's
 * callback for the chosen answer. Init stores the callbacks, and the listeners added in SubAwake
 * read them only at click time, so Init may come after SubAwake. Yes calls its callback directly
 * before closing, while no hands its callback to the close path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using System;

// -------------------------------------------------------
/// <summary>
/// バトルスキル使用ダイアログ
/// </summary>
public class BattleSkillUseDialog : DialogBase
{
	// ========================-===============================
	public Text     textTitle;
	public Text     textMess; 
	public Text     textNeedCost; 
	public Button   yesButton;
	public Button   noButton;

	/// <summary>
	/// Set by Init and either may be null; the button listeners check or pass them on as they are.
	/// </summary>
	System.Action ycb;
	System.Action ncb;
	
	// -------------------------------------------------------
	/// <summary>
	/// カスタム起動
	/// </summary>
	public override void SubAwake()
	{		
		// はいを押した
		if( null != yesButton )
		{
			yesButton.onClick.AddListener( () => {
				// The yes callback runs before Close, then the decision sound plays.
				if ( null != ycb ) {
					ycb();
				}
				Close();

				// 決定SE再生
				SoundManager.Instance.PlaySE( "0202" );

			} );
		}

		// いいえを押した
		if( null != noButton )
		{
			noButton.onClick.AddListener( () => {
				// キャンセルの場合はclose処理を差し替え
				this.collbackClose = ncb;
				Close();

				// キャンセルSE再生
				SoundManager.Instance.PlaySE( "0203" );
			} );
		}
	}

	// -------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="recSkill"></param>
	public void Init( M_SkillRecord recSkill, Action yesCallback = null, Action noCallback = null)
	{
		textTitle.text	  = recSkill.name;
		textMess.text	  = recSkill.description;
		// The cost is appended after the mana label, so a cost of 3 shows the label followed by 3.
		textNeedCost.text = "必要マナ：" +  recSkill.cost;

		ycb = yesCallback;
		ncb = noCallback;
	}

	/// <summary>
	/// 起動
	/// </summary>
	public override void Open()
	{
		base.Open();

		// 開くSE再生
		BattleDefine.PlaySE( "0204" );
	}
}
