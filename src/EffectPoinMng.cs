/*
 * Shows rising damage or heal numbers on screen. Init loads the red and green number prefabs once
 * and must run before AddNumber. AddNumber either spawns a new number at the screen point of a
 * world position or, given an existing one, adds to the value it shows.
 */
using UnityEngine;

public class EffectPoinMng : SingletonMonoBehaviour<EffectPoinMng>
{
	public enum COLOR
	{
		RED = 0,
		GREEN,

		NUM
	}

	private int[]	m_indexOriginalObj = new int[(int)COLOR.NUM];

	public void Init()
    {
    	m_indexOriginalObj[(int)COLOR.RED] = SingletonMonoBehaviour<GameObjMng>.Instance.Load("Sprite/Battle/BattleNumberRed");
    	m_indexOriginalObj[(int)COLOR.GREEN] = SingletonMonoBehaviour<GameObjMng>.Instance.Load("Sprite/Battle/BattleNumberGreen");
	}

    public ImageNumber AddNumber(ImageNumber numObj, int num, COLOR color, Vector3 worldPos, float delay = 0.0f)
    {
        // A null numObj spawns a new popup; passing the returned object back sums later amounts,
        // so hits of 5 and then 3 show 8.
        if(numObj == null) {
            GameObject obj = Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetData(m_indexOriginalObj[(int)color]));
	    	numObj = obj.GetComponentInChildren<ImageNumber>();
	 		numObj.Init();
            numObj.Setvalue(num);

    		obj.transform.SetParent(GameObject.Find("BackScreen").transform);
    		obj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);   		

    		Vector3 pos = SingletonMonoBehaviour<MainCamera>.Instance.WorldToScreenPoint(worldPos);
            pos.z = 0.0f;
            obj.transform.localPosition = pos;
            pos.y += 64.0f;    // 画像基準のオフセット値とする        
            // Sequence: wait for delay, rise 64 units over 0.2 s, hold 0.2 s, then destroy the
            // object.
            GoTween tweener = new GoTween(obj.transform, 0.2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.CubicOut));
            tweener.easeType = GoEaseType.ExpoOut;
            GoTweenChain chain = new GoTweenChain();
            chain.appendDelay(delay);
            chain.append(tweener);
            chain.appendDelay(0.2f);
            chain.setOnCompleteHandler((AbstractGoTween) => { Destroy(obj); } );
            chain.play();
        }
        else
        {
        	numObj.Setvalue(numObj.GetNumber() + num);
        }

        return numObj;
    }

}
