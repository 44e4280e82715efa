/*
 * Specializes ResourcesMng for TextAsset items, setting WORK_MAX to 16.
 */
using UnityEngine;
using Ionic.Zip;

public class TextAssetMng : ResourcesMng<TextAssetMng, TextAsset>
{
    public TextAssetMng()
    {
        WORK_MAX = 16;
    }
}
