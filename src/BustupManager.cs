/*
 * Drives five Bustup slots drawn under this object. Awake clones a prefab twice per slot: a front
 * array and an index-aligned back array, with charID CHAR_NONE marking a blank front slot.
 * SetBustup picks a blank slot, hides anything standing near the target x, loads the image and
 * tweens it in. ChangeBustup crossfades a slot's face by copying the old image onto the back slot
 * with the same index. DeleteBustup hides and slides slots out, and SetGrayOut tints slots by
 * their x. IsCompleate reports whether any front slot is still loading or animating.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Ionic.Zip;

/*--------------------------------------------------------------------------
BustupManager
--------------------------------------------------------------------------*/
public class BustupManager : MonoBehaviour {
	//----------------------------------------------
	//constant
	const int BUSTUP_MAX_NUM = 5;			//最大数
	/// <summary>
	/// GetBustupByBlank treats a front slot holding this charID as free.
	/// </summary>
	const int CHAR_NONE = -1;				//性格になし
	const int CHARID_DEGIT = 2;				//表示対象のIDのけた数
	const int FACEID_DEGIT = 4;				//表情IDのけた数
	
	//----------------------------------------------
	//private
	private GameObject bustupPrefab;		//バストアップprefab
	/// <summary>
	/// Front slots; bustupBak[i] only serves as the fade-out layer for bustup[i] in ChangeBustup.
	/// </summary>
	private Bustup[] bustup = new Bustup[BUSTUP_MAX_NUM];
	private Bustup[] bustupBak = new Bustup[BUSTUP_MAX_NUM];
	/// <summary>
	/// Shared local y for every entry and exit position.
	/// </summary>
	private float basePosition = -360.0f;
	
	/*-------------------------------------------------------------
	Awake
	-------------------------------------------------------------*/
	void Awake() {
		GameObject temp = null;
		
		//プレハブからクローン生成
		bustupPrefab = (GameObject)Resources.Load("ja/localTex/Adv/Bustup/Bustup");
		
		for(int i=0;i<BUSTUP_MAX_NUM;i++){
			temp = (GameObject)Instantiate(bustupPrefab);
			temp.transform.SetParent(transform, false);
			bustup[i] = temp.GetComponent<Bustup>();
			bustup[i].SetDisp(false, 0.0f, null);
			bustup[i].charID = CHAR_NONE;
			
			temp = (GameObject)Instantiate(bustupPrefab);
			temp.transform.SetParent(transform, false);
			bustupBak[i] = temp.GetComponent<Bustup>();
			bustupBak[i].SetDisp(false, 0.0f, null);
			bustupBak[i].charID = CHAR_NONE;
		}
	}
	
	/*-------------------------------------------------------------
	アニメーション完了、描画完了するまで待つ
	-------------------------------------------------------------*/
	public bool IsCompleate(){
		// Only the front array is checked; every slot must be neither loading nor animating for
		// this to return true.
		bool ret = true;
		
		for(int i=0;i<BUSTUP_MAX_NUM;i++){
			//ロード中なら
			if(bustup[i].isLoading){
				//描画が終わってない
				ret = false;
			}
			//アニメ中なら
			if(bustup[i].isAnime){
				//アニメが終わってない
				ret = false;
			}
		}
		
		return ret;
	}
	
	/*-------------------------------------------------------------
	パス生成
	-------------------------------------------------------------*/
	public string GetImagePath(int charID, int faceID){
		// charID 3 with faceID 12 gives "030012". PadLeft never truncates, so charID 123 gives
		// "123" plus four face digits.
		string path = charID.ToString().PadLeft(CHARID_DEGIT,'0') + faceID.ToString().PadLeft(FACEID_DEGIT,'0');
		return path;
	}

	/*---------------------------------------------------------------------
	キャラIDからバストアップ配列のインデックスを抽出
	---------------------------------------------------------------------*/
	private int GetBustupIndexByCharID(int charID){
		for(int i=0;i<bustup.Length;i++){
			if(bustup[i].charID == charID){
				return i;
			}
		}
		return -1;
	}

	/*---------------------------------------------------------------------
	キャラIDからバストアップを抽出
	---------------------------------------------------------------------*/
	private Bustup GetBustupByCharID(int charID){
		int idx = GetBustupIndexByCharID(charID);
		return (idx != -1) ? bustup[idx] : null;
	}
	
	/*---------------------------------------------------------------------
	空のバストアップを抽出
	---------------------------------------------------------------------*/
	private Bustup GetBustupByBlank(){
		for(int i=0;i<bustup.Length;i++){
			if(bustup[i].charID == CHAR_NONE){
				return bustup[i];
			}
		}
		return null;
	}

	/*---------------------------------------------------------------------
	バストアップを設定
	---------------------------------------------------------------------*/
	public void SetBustup(int charID, int faceID, int position, int inType, float time){
		Bustup bu = null;
		// A position of 1 to 3 selects a fixed x (286, 640 or 954). A position of 0, a negative
		// value or 4 and above is used as a raw x, so 500 stays 500.
		int[] posX = new int[]{-999, 286, 640, 954};
		
		//すでに登場していたら
		bu = GetBustupByCharID(charID);
		// A character already on screen is hidden first, and then a blank slot is requested for
		// it.
		if( bu != null ){
			bu.SetDisp(false, time, null);
		}
		
		//空のバストアップを抽出
		bu = GetBustupByBlank();
		// If all five slots hold a charID, nothing is shown.
		if( bu == null ){
			return;
		}
		
		if( posX.Length > position && position > 0){
			position = posX[position];
		}
		
		// inType 1 enters from 50 units left and inType 2 from 50 units right. Any other value
		// appears in place, so position 2 with inType 1 tweens x from 590 to 640.
		int from = (inType == 1) ? position - 50 : ( (inType == 2) ? position + 50: position );
		int to = position;
		
		Vector3 posFrom = new Vector3(from, basePosition, 0f);
		Vector3 posTo = new Vector3(to, basePosition, 0f);
		
		//座標が今いるやつとかぶってたら、消す
		for(int i=0;i<bustup.Length;i++){
			if( bustup[i].IsActiv() ){
				if( ( bustup[i].transform.localPosition.x + 50f ) >= posTo.x ){
					if( posTo.x >= ( bustup[i].transform.localPosition.x - 50f ) ){
						bustup[i].SetDisp(false, time, null);
					}
				}
			}
		}
		
		//登場
		bu.isAnime = true;
		bu.charID = charID;
		// Placement and the tween wait for the image-set callback. The start position is written
		// both through SetPosition and directly to rt before SineOut moves it to posTo over time.
		bu.SetImage(GetImagePath(charID, faceID), delegate() {
			bu.SetPosition(posFrom);
			bu.rt.localPosition = posFrom;
			bu.SetDisp(true, time, null);
			Go.to( bu.rt, time, new GoTweenConfig().localPosition(posTo, false).setEaseType(GoEaseType.SineOut).onComplete(delegate(AbstractGoTween abs){
				bu.isAnime = false;
			}));
		});

	}

	/*---------------------------------------------------------------------
	onBackComplete
	---------------------------------------------------------------------*/
	public void onBackComplete(AbstractGoTween tween) {
	}

	/*---------------------------------------------------------------------
	バストアップを切り替え
	---------------------------------------------------------------------*/
	public void ChangeBustup(int charID, int faceID){
		// The face crossfade always lasts 0.01 seconds, whatever time callers use elsewhere.
		float time = 0.01f;
		int bustupIdx = GetBustupIndexByCharID(charID);
		Color frontC;
		Color OffC;
		
		if( bustupIdx == -1 ){
			return;
		}
		
		//色
		frontC = bustup[bustupIdx].img.color;
		// OffC keeps the current RGB with alpha 0, so the fades change only transparency.
		OffC = new Color(frontC.r, frontC.g, frontC.b, 0f);
		
		//バックに退避
		bustupBak[bustupIdx].SetPosition(bustup[bustupIdx].rt.localPosition);
		bustupBak[bustupIdx].SetDisp(true, 0.0f, null);
		bustupBak[bustupIdx].SetImage(bustup[bustupIdx].imgPath, null);		//前の表情画像セット
		bustupBak[bustupIdx].SetColor(frontC);

		//表情切り替え
		bustup[bustupIdx].SetImage(GetImagePath(charID, faceID), null);
		bustup[bustupIdx].SetColor(OffC);
		
		//裏フェードアウト
		Go.to( bustupBak[bustupIdx].img, time, new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", OffC, false)) );
		//メインフェードイン
		Go.to( bustup[bustupIdx].img, time, new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", frontC, false)));
	}

	/*---------------------------------------------------------------------
	バストアップを去らせる
	---------------------------------------------------------------------*/
	public void DeleteBustup(int charID, int outType, float time){
		Bustup bu = null;
		int target, tempX;
		
		//全員退場させる
		if( charID == 0 ){
			for(int i=0;i<bustup.Length;i++){
				DeleteBustup(bustup[i].charID, outType, time);
			}
		}else{
			//一人退場させる
			bu = GetBustupByCharID(charID);
			if(!bu){
				//登場してません
				return;
			}
			
			bu.SetDisp(false, time, null);

			tempX = (int)bu.rt.localPosition.x;
			
			// outType 1 slides 50 units right and 2 slides 50 left while the slot hides over time.
			// For example, x 640 with outType 1 ends at 690.
			target = (outType == 1) ? tempX + 50 : ( (outType == 2) ? tempX - 50 : tempX );
			
			Vector3 to = new Vector3(target, basePosition, 0f);
			Go.to( bu.rt, time, new GoTweenConfig().localPosition(to, false).setEaseType(GoEaseType.SineOut));
		}
	}
	
	/*---------------------------------------------------------------------
	バストアップをグレイアウトさせる
	---------------------------------------------------------------------*/
	public void SetGrayOut(int type, float time){
		// Flags default to false, so a type outside 0 to 5 turns every slot white.
		bool[] isGray = new bool[BUSTUP_MAX_NUM];
		int[] posX = new int[]{-999, 286, 640, 954};

		switch(type){
			case 0:
				//全員グレー
				for(int i=0;i<BUSTUP_MAX_NUM;i++){
					isGray[i] = true;
				}
				break;
			case 1:
				//左寄り以外はグレー
				for(int i=0;i<BUSTUP_MAX_NUM;i++){
					// The left band is x < 336, the centre band is 590 < x < 690, and the right
					// band is x > 904. Case 5 grays both outer bands.
					if( bustup[i].transform.localPosition.x < posX[1] + (50) ){
						isGray[i] = false;
					}else{
						isGray[i] = true;
					}
				}
				break;
			case 2:
				//真ん中以外はグレー
				for(int i=0;i<BUSTUP_MAX_NUM;i++){
					if( bustup[i].transform.localPosition.x < posX[2] + (50) &&
						bustup[i].transform.localPosition.x > posX[2] - (50) ){
						isGray[i] = false;
					}else{
						isGray[i] = true;
					}
				}
				break;
			case 3:
				//右寄り以外はグレー
				for(int i=0;i<BUSTUP_MAX_NUM;i++){
					if( bustup[i].transform.localPosition.x > posX[3] - (50) ){
						isGray[i] = false;
					}else{
						isGray[i] = true;
					}
				}
				break;
			case 4:
				//全員白
				for(int i=0;i<BUSTUP_MAX_NUM;i++){
					isGray[i] = false;
				}
				break;
			case 5:
				//左右寄りはグレー
				for(int i=0;i<BUSTUP_MAX_NUM;i++){
					if( bustup[i].transform.localPosition.x < posX[1] + (50) || 
						bustup[i].transform.localPosition.x > posX[3] - (50) ){
						isGray[i] = true;
					}else{
						isGray[i] = false;
					}
				}
				break;
		}
		
		// Blank slots are tweened too. Non-gray slots become the last sibling, so Unity UI draws
		// them above the gray ones.
		for(int i=0;i<BUSTUP_MAX_NUM;i++){
			if(isGray[i]){
				Go.to( bustup[i].img, time, new GoTweenConfig().colorProp("color", Color.gray, false) );
			}else{
				Go.to( bustup[i].img, time, new GoTweenConfig().colorProp("color", Color.white, false) );
				bustup[i].transform.SetAsLastSibling();
			}
		}
	}

}
