/*
 * Loads particle prefabs into 16 slots and spawns them as PtclAControler instances under a given
 * parent. LoadAsync wraps the base loader and makes sure a controller can be found for the loaded
 * prefab. Play looks up a slot by name or index, instantiates it and starts it.
 */
using UnityEngine;
using System.Collections;

public class PtclAControlerMng : ResourcesMng<PtclAControlerMng,GameObject>
{
	public PtclAControlerMng()
	{
        WORK_MAX = 16;
	}

    public IEnumerator LoadAsync(string name, System.Action<GameObject> onComp = null, int level = -1)
    {
        var iter = base.LoadAsync(name, onComp, level);
        yield return StartCoroutine(iter);

        // The base coroutine's last yielded value is read as the loaded slot index, with -1 for a
        // failed load.
        var index = (int)iter.Current;
        if (index != -1)
        {
            SetPtclAComponent(GetData(index));
        }
        yield return index;
    }

    private void SetPtclAComponent(GameObject gobj)
    {
        PtclAControler cont = gobj.GetComponent<PtclAControler>();
        if (cont == null)
        {
            // Searches this manager's own children before adding a new controller to the prefab.
            cont = gameObject.GetComponentInChildren<PtclAControler>();
            if (cont == null)
            {
                cont = gobj.AddComponent<PtclAControler>();
            }
        }
    }

	public PtclAControler Instantiate(int index , Transform parent , Vector3 pos)
	{
		// An index of -1 gives null, so Play returns without spawning anything.
		if( index != -1 ){
			//生成
			GameObject obj = Object.Instantiate( GetData( index ) );
			// worldPositionStays is false, so pos is applied as a local position under parent.
			obj.transform.SetParent( parent , false );
			obj.transform.localPosition = pos;
			return obj.GetComponent<PtclAControler>();
		}
		return null;
	}

	public PtclAControler Play(string name , Transform parent , Vector3 pos,float delay = 0.0f)
	{
        // No effect is played while BattleWork.m_isContinue is set; null is returned instead.
        if (GameWork.BattleWork.m_isContinue == false)
        {
            return Play(GetIndex(name), parent, pos, delay);
        }
        return null;
	}

	public PtclAControler Play(int index , Transform parent , Vector3 pos,float delay)
	{
		PtclAControler cont = Instantiate(index,parent,pos);
		if(cont != null){
			cont.Play(delay);
		}
		return cont;
	}
}
