/*
 * Keeps GameObject resources in the shared manager base, sized at 128 slots.
 */
using UnityEngine;

//------------------------------------
//オブジェクト管理
//------------------------------------
public class GameObjMng : ResourcesMng<GameObjMng, GameObject>
{
    public GameObjMng()
    {
        WORK_MAX = 128;
    }
}
