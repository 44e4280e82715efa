/*
 * Specializes ResourcesMng for Texture2D with WORK_MAX 128 and adds CreateTexture, which builds an
 * empty texture in a free slot and returns that slot's index.
 */
using UnityEngine;
using Ionic.Zip;

public class TextureMng : ResourcesMng<TextureMng, Texture2D>
{
    public TextureMng()
    {
        WORK_MAX = 128;
    }

    public int CreateTexture(int w, int h, TextureFormat format)
    {
        int index = GetEmptyIndex();

        if (index != -1)
        {
            Texture2D cr_tex = new Texture2D(w, h, format , false);

            if (cr_tex != null)
            {
                cr_tex.Apply();
                m_pBuf[index].SetData(cr_tex, string.Empty, -1, null);
            }
            else
            {
                Debug.Log("CreateTexture Failed!");
            }
        }
        // When GetEmptyIndex returns -1, no texture is built and -1 is returned.
        return index;
    }
}
