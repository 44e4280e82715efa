/*
 * Builds and drives a card animation. Init instantiates prefab prefabIndex under this object,
 * removes part_2 and part_3, and puts the given user card's sprite into texture slot 1, falling
 * back to a dummy sprite. After AnimationPlay, Update makes this object follow the z position of
 * the NewCell_2 cell every frame.
 */
using UnityEngine;
using System.Collections;

public class MixCardObject : MonoBehaviour
{
	bool isPlay;
	SS5MYController ssController;
	Transform cardCell;

	void Awake()
	{
		isPlay = false;
	}

	public IEnumerator Init( int prefabIndex, int cardId )
	{
		SSAControler mixCtrl = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate( prefabIndex, transform );
		mixCtrl.transform.localPosition = new Vector3(0, -200, 0);
		ssController = mixCtrl.gameObject.AddComponent< SS5MYController >();
		Destroy( ssController.transform.Find( "part_3" ).gameObject );
		Destroy( ssController.transform.Find( "part_2" ).gameObject );

		// カードのテクスチャをセット
		int mstCardId = SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetByID( SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine, cardId ).card_id;
		string cardSpriteName = SingletonMonoBehaviour<DB_M_Card>.Instance.Get( mstCardId ).GetImageName( -1 );
		var coroutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync( "Sprite/Card/Card" + cardSpriteName, null, 0 );
		yield return StartCoroutine( coroutine );

		Sprite cardSprite;
		// The load coroutine's last yielded value is the sprite index; -1 selects the dummy sprite
		// instead.
		if( ( int )coroutine.Current != -1 ) {
			cardSprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData( ( int )coroutine.Current );
		} else {

			//都合のいい取得方法がまだないので、直接ロード
			cardSprite  = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoad( "Sprite/Card/Dummy/CardDummy" );
		}
		ssController.ChangeTexture( 1, cardSprite.texture );

		cardCell = ssController.transform.Find( "NewCell_2" );
	}

	public void AnimationPlay( int startFrame )
	{
		// Plays anime_1 from startFrame. Init must have finished first, because Update reads
		// cardCell once isPlay is set.
		isPlay = true;
		ssController.AnimationPlay( "anime_1", 0, startFrame, 0, int.MaxValue, int.MaxValue );
	}

	public void SetSpeed( float speed )
	{
		ssController.SetAnimationSpeed( speed );
	}

	public void SetOpacity( float opacity )
	{
		ssController.SetOpacity( opacity );
	}

	void Update()
	{
		if( isPlay ) {
			transform.localPosition = new Vector3( 0, 0, cardCell.localPosition.z );
		}
	}
}
